/*
 * Starts matches with named fighters, moves simulated time forward with Run and Until, and checks
 * fighter state and played sounds. Each fact builds its own match; StartMatch returns the fighters
 * in the order they are named, and Hit.CreateHitbox adds attacks with no input.
 */
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void MoveWaitsForItsCooldown()
    {
        var o = StartMatch("omen", "lettuce")[0];
        Assert.True(Starts(o, "X"));
        Run(0.2f);
        Assert.Null(o.GetCurrentAbility());
        Assert.False(Starts(o, "X"));
        Run(0.4f);
        Assert.True(Starts(o, "X"));
    }

    [Fact]
    public void CanCancelButtonCancelsOnlyCancelableMove()
    {
        var l = StartMatch("lettuce", "crab")[0];
        Assert.True(Starts(l, "B"));
        Assert.False(Starts(l, "Y"));
        Until(() => l.GetCurrentAbility() == null, 2);
        Assert.True(Starts(l, "X"));
        Assert.False(Starts(l, "B"));
        Assert.True(Starts(l, "Y"));
    }

    [Fact]
    public void LockedOutFighterOnlyStartsMovesAllowedThen()
    {
        var f = StartMatch("lettuce", "buffer");
        // Both fighters get the same lockout, so any difference in outcome comes from the
        // fighter's own X move.
        f[0].lockoutTimer = f[1].lockoutTimer = 1;
        Assert.False(Starts(f[0], "X"));
        Assert.True(Starts(f[1], "X"));
    }

    [Fact]
    public void HitLandsOncePerTargetAndDestroyOnHitOnce()
    {
        var f = StartMatch("lettuce", "crab", "bee");
        foreach (bool once in new[] { false, true })
        {
            var h = Hit.CreateHitbox(f[0], f[1].transform.position, 10);
            // Scaling by 40 makes the box cover both other fighters. The first pass hits each of
            // them for 10. The destroyOnHit pass hits only one, giving 30 in total and 10 for the
            // one hit least.
            h.transform.localScale = Vector3.one * 40;
            h.stayTime = 0.5f;
            h.power = 1;
            h.destroyOnHit = once;
            Run(0.6f);
            Assert.False(h.enabled);
        }
        Assert.Equal(0, f[0].damage);
        Assert.Equal(30, f[1].damage + f[2].damage);
        Assert.Equal(10, System.Math.Min(f[1].damage, f[2].damage));
    }

    [Fact]
    public void ParentIsSparedUnlessHurtParentAndPoopyCatchesItsToy()
    {
        var p = StartMatch("poopy", "crab")[0];
        foreach (bool hurt in new[] { false, true })
        {
            var h = Hit.CreateHitbox(p, p.transform.position, 10);
            h.power = 1;
            h.hurtParent = hurt;
            Run(0.2f);
        }
        // Only the hurtParent pass damages poopy, so damage is 10, not 20.
        Assert.Equal(10, p.damage);
        Until(() => p.Grounded() && p.lockoutTimer <= 0, 2);
        Assert.True(Starts(p, "B"));
        var toy = Find<Hit>(h => h.name.StartsWith("Squeaker"));
        Assert.NotNull(toy);
        Until(() => Played("pickup0"), 2);
        Assert.True(Played("pickup0"));
        Engine.Frame();
        Assert.True(toy == null);
        // Picking up the toy on the frame after pickup0 plays adds no damage.
        Assert.Equal(10, p.damage);
    }

    [Fact]
    public void FighterHitGoesToShieldThenLaunchesUpToCap()
    {
        var f = StartMatch("lettuce", "crab");
        var v = f[1];
        Input.Press("RB_2");
        Run(0.2f);
        float s = v.shieldAmount;
        Hit.CreateHitbox(f[0], v.transform.position, 10);
        Until(() => Played("shield0"), 0.5f);
        // The 10 hit costs the shield 0.4. The 40 hit below breaks the shield, yet deals no damage
        // and leaves velocity at zero.
        Assert.Equal(s - 0.4f, v.shieldAmount, 1);
        Assert.True(v.shielding);
        Hit.CreateHitbox(f[0], v.transform.position, 40);
        Run(0.2f);
        Assert.False(v.shielding);
        Assert.True(v.shieldAmount < -0.5f);
        Assert.Equal(0, v.damage);
        Assert.Equal(Vector2.zero, v.Rig().velocity);
        Input.Release("RB_2");
        foreach (var (before, cap) in new[] { (0f, 52f), (100f, 72f) })
        {
            // Run(3) lets the previous launch settle. A power-100 hit then gives a speed capped at
            // 52 at 0 damage and at 72 at 100 damage.
            Run(3);
            v.damage = before;
            var h = Hit.CreateHitbox(f[0], v.transform.position, 10);
            h.power = 100;
            h.direction = -Vector2.up;
            Until(() => v.damage > before, 0.5f);
            Assert.Equal(cap, v.Rig().velocity.magnitude, 1);
        }
    }

    [Fact]
    public void WinOnlyWhenOneConnectedPlayerHasLives()
    {
        var f = StartMatch("lettuce", "crab", "bee");
        // Zeroing lives[2] alone plays no win voice. It plays only after the joystick change and
        // JoystickManager.Reset, so the check depends on the connected joysticks.
        FFF.lives[2] = 0;
        FFF.CheckForWin(f[1]);
        Run(0.1f);
        Assert.False(Played("Voice/Game"));
        Input.PlugJoystick(3, "");
        JoystickManager.Reset();
        FFF.CheckForWin(f[1]);
        Run(0.1f);
        Assert.True(Played("Voice/Game"));
    }
}
