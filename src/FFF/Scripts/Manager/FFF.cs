/*
 * A persistent singleton that runs each match through static flags that other scripts read. When
 * FIGHT is set before a scene loads, DoStart clears it and starts FightRtn. FightRtn holds
 * fighters idle with PREMATCH, plays the ready and fight voices, then watches every frame for a
 * player to pause. Death lowers that player's lives and checks for a single survivor, which starts
 * WinRtn. Update turns PAUSE into a time scale of zero unless a ScreenFreeze is still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FFF : MonoBehaviour {
    public static float RESPAWN_INVINCIBILITY_TIME = 3.5f;
    public static float PREMATCH_TIME = 1f;
    public static bool FIGHT = false;
    public static bool PREMATCH = false; //Set to true when all fighters should appear in idle state.
    public static List<string> tags = null;
    public static string[] charNames;
    /// <summary>
    /// Indexed by player number 1 to 4. Index 0 is unused and holds -1.
    /// </summary>
    public static int[] lives = new int[]{-1, 4, 4, 4, 4};
    public static bool PAUSE = false;
    public static int WHO_PAUSED = -1;
    public static bool RECORD_DEATH_GIFS = false;
    public static FFF inst;
    private static float freezeTimer = 0f;
    private void Awake() {
        // Because the list is static, the twelve empty tags are created only on the first Awake
        // and survive later instances.
        if (tags==null) {
            tags = new List<string>();
            for (int i = 0; i < 12; i++) {
                tags.Add(string.Empty);
            }
        }
    }

    // Start is called before the first frame update
    void Start() {
        PAUSE = false;
        DoStart();
    }

    //When loading scene
    public static void OnSceneLoad() {
        if (inst != null) inst.DoStart();
    }

    private void DoStart() {
        // A second active instance removes itself, so only one manager exists across scene loads.
        if (inst != null && inst != this && inst.gameObject.activeInHierarchy) {
            GameObject.Destroy(gameObject);
            return;
        }
        inst = this;
        DontDestroyOnLoad(gameObject);

        if (FIGHT) {
            StartCoroutine(FightRtn());
            // FIGHT is cleared, so a later OnSceneLoad starts no new match unless FIGHT is set
            // again.
            FIGHT = false;
        } else {
            PREMATCH = false;
        }
    }

    IEnumerator FightRtn() {
        PAUSE = false;
        lives = new int[]{-1, 4, 4, 4, 4};
        
        PREMATCH = true;    //Tell all fighters to sit in idle mode now. 

        while (LoadingScreen.StillLoading()) yield return 1;
        yield return new WaitForSeconds(0.2f);
        Tools.PlaySound("Voice/Ready", 0.4f);

        yield return new WaitForSeconds(PREMATCH_TIME);

        Tools.PlaySound("Voice/Fight", 0.4f);
        PREMATCH = false;   //Tell all fighters it's go time now. 

        while (true) {

            // A scene load that has begun ends this coroutine, so pause polling stops.
            if (LoadingScreen.StillLoading()) break;

            yield return 1;

            //Check for pause
            int who = 1;
            // Players are checked from 1 to 4 each frame, and the first Start release pauses.
            // After unpausing, the break restarts the scan on the next frame.
            while (who <= 4) {
                if (Controls.ButtonUp("Start", who)) {
                    Tools.PlaySound("pause", 0.4f);
                    PAUSE = true;
                    WHO_PAUSED = who;

                    // This frame wait stops the same Start release from also counting as the
                    // unpause. Frame yields keep running while the time scale is zero.
                    yield return 1;

                    //While unpausing
                    while (!Controls.ButtonUp("Start", who) && PAUSE) {
                        yield return 1;
                        // Holding LB, RB, A and Start together quits to character select without
                        // playing the unpause sound.
                        if (Controls.ButtonHold("LB", who) && Controls.ButtonHold("RB", who) && Controls.ButtonHold("A", who) && Controls.ButtonHold("Start", who)) {
                            Tools.PlaySound("pulse", 0.4f);
                            LoadingScreen.LoadScene("CharacterSelect");
                            PAUSE = false;
                            yield break;
                        }
                    }

                    Tools.PlaySound("unpause", 0.4f);
                    PAUSE = false;
                    WHO_PAUSED = -1;


                    break;
                } else {
                    who += 1;
                }
            }
        }
    }
    public static void Death(Fighter f) {
        inst.Invoke("SaveGif", 0.5f);
        lives[f.player]--;
        CheckForWin(f);
    }
    public void SaveGif() {
        GifRecorder.inst.Save();
    }
    public IEnumerator WinRtn(int winner) {
        PAUSE = false;

        MusicPlayer.Silence();
        Tools.PlaySound("die1", 0.4f);
        Tools.PlaySound("Voice/Game", 0.4f);

        yield return new WaitForSeconds(2f);
        LoadingScreen.LoadScene("CharacterSelect");
    }
    public static void CheckForWin(Fighter f) {
        // count keeps the one player who is active and alive. A second survivor returns at once.
        // For example, if only player 3 has lives left, count becomes 3. If no one is left, there
        // is no winner.
        int count = -1;
        for (int i = 1; i < lives.Length; i++) {
            if (JoystickManager.PlayerActive(i)) {
                if (lives[i] > 0) {
                    if (count!=-1) return; //There's already another player left alive, 
                    count = i;
                }
            }
        }
        if (count != -1) { //There's only one player left alive, 
            GameObject b = Tools.Create("Effects/BigDie");
            b.transform.position = f.transform.position;
            b.transform.forward = -b.transform.position;
            MainCameraPivot.shake = 5f;
            ScreenFreeze(0.1f);
            inst.StartCoroutine(inst.WinRtn(count));
        }
    }

    // Update is called once per frame
    void Update() {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        // During a freeze, the time scale stays zero and the grey background stays. This uses real
        // time because scaled time stops.
        if (Time.realtimeSinceStartup>= freezeTimer) {
            if (PAUSE) {
                Time.timeScale = 0f;
            } else {
                Time.timeScale = 1f;
            }
            Camera.main.backgroundColor = Color.black;
        }

        if (LoadingScreen.StillLoading()) PAUSE = false;
    }

    public static void ScreenFreeze(float time) {
        // A 0.1 second freeze at real time 10.0 lasts until the first Update at or after 10.1.
        freezeTimer = Time.realtimeSinceStartup + time;
        Time.timeScale = 0f;
        Camera.main.backgroundColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    }
}
