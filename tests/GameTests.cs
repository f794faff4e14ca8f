using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, played through the example's scene with pads, frames and clicks, then
/// the rules that the jobs rest on.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test lays its own scene. The object that
    /// Lay returns carries CameraScript and Ajastin, and the tests read its position as the
    /// camera's.
    /// </summary>
    readonly GameObject camera = Program.Lay();

    CameraScript Cam => camera.GetComponent<CameraScript>();

    /// <summary>
    /// Player numbers start at 1 while Cam.Players starts at 0, so Player(1) is Players[0]. Combat,
    /// Body and Rope take the same numbers.
    /// </summary>
    GameObject Player(int number) => Cam.Players[number - 1];

    PlayerCombat Combat(int number) => Player(number).GetComponent<PlayerCombat>();

    Rigidbody Body(int number) => Player(number).GetComponent<Rigidbody>();

    LineRenderer Rope(int number) => Player(number).GetComponentInChildren<LineRenderer>();

    /// <summary>
    /// Slot n is Cam.btn[n], the lobby slot of pad n for n from 1 to 4. The tests treat btn[0] as
    /// the start button.
    /// </summary>
    string Label(int slot) => Cam.btn[slot].GetComponentInChildren<Text>().text;

    /// <summary>
    /// Holds the axis at the given value for that many seconds of frames, then returns it to 0, so
    /// the next step begins with the control at rest.
    /// </summary>
    static void Press(string axis, float value = 1f, float seconds = 0.1f)
    {
        Input.SetAxis(axis, value);
        Engine.Run(seconds);
        Input.SetAxis(axis, 0f);
    }

    /// <summary>
    /// Jump toggles a pad's slot, so joining a pad that is already in takes it out again, as the
    /// lobby test checks.
    /// </summary>
    static void Join(params int[] pads)
    {
        Engine.Frame();
        foreach (int pad in pads)
        {
            Press("Jump P" + pad);
            Engine.Run(0.3f);
        }
    }

    /// <summary>
    /// Pads 1 and 2 join and start; the countdown ends 5 s later and the spawn protection 1.6 s after.
    /// </summary>
    void Play()
    {
        Join(1, 2);
        Assert.True(Program.Click("start"));
        // The 7 s cover the 5 s countdown plus the 1.6 s of spawn protection. When Play returns,
        // the players can move and be hurt, and the clock reads about 1:58.
        Engine.Run(7f);
    }

    /// <summary>
    /// Player 1 runs right from its spawn point and comes to rest next to player 2.
    /// </summary>
    void Approach()
    {
        Press("Horizontal P1", 1f, 0.3f);
        Engine.Run(1.5f);
    }

    /// <summary>
    /// Holds Inv and taps D-Pad X right, 0.5 s apart. From weapon 0, the katana, one tap gives the
    /// bazooka and two give the rifle. From the rifle, one more tap reaches the pistol at index 3.
    /// </summary>
    void Select(int pad, int presses)
    {
        Input.SetAxis("Inv P" + pad, 1f);
        for (int i = 0; i < presses; i++)
        {
            Press("D-Pad X P" + pad);
            Engine.Run(0.5f);
        }
        Input.SetAxis("Inv P" + pad, 0f);
    }

    [Fact]
    public void LobbyTogglesSlotsAndShowsStartForTwo()
    {
        Join(1);
        Assert.Equal("OK", Label(1));
        // The start button shows only while two pads are in. A start click with fewer pads is
        // refused.
        Assert.False(Cam.btn[0].activeSelf);
        Join(2);
        Assert.True(Cam.btn[0].activeSelf);
        Join(1);
        Assert.Equal("Press (A)", Label(1));
        Assert.False(Cam.btn[0].activeSelf);
        Assert.False(Program.Click("start"));
    }

    [Fact]
    public void StartPansCountsDownAndFreesThePlayers()
    {
        Join(1, 2);
        Program.Click("start");
        Assert.False(Cam.btn[1].activeSelf);
        Assert.True(Player(2).activeSelf);
        Assert.False(Player(3).activeSelf);
        Assert.False(Player(1).GetComponent<PlayerMovement>().enabled);
        // Once the game has started, Jump neither removes pad 1 nor adds pad 3.
        Press("Jump P1");
        Engine.Run(0.3f);
        Press("Jump P3");
        Assert.Equal(new[] { true, true, false, false }, Cam.ActivePlayers);
        // The camera starts over x = -9 and is at -3 a second later. The countdown sprite then
        // changes once a second, from 3 through GO.
        Assert.Equal(-9f, camera.transform.position.x);
        Engine.Run(1f);
        Assert.Equal(-3f, camera.transform.position.x);
        Image countdown = Cam.Img.GetComponent<Image>();
        foreach (string sprite in new[] { "3", "2", "1", "GO" })
        {
            Engine.Run(1f);
            Assert.Equal(sprite, countdown.sprite.name);
        }
        Assert.Equal("beep", Cam.piipuup.played.name);
        Assert.True(Player(1).GetComponent<PlayerMovement>().enabled);
        Assert.True(Cam.Bars[1].activeSelf);
        Assert.True(Cam.Pommisade.activeSelf);
        Assert.True(camera.GetComponent<Ajastin>().Timer);
        Engine.Run(1f);
        Assert.False(Cam.Img.activeSelf);
    }

    [Fact]
    public void CameraCentresOnThePlayersAndPullsBackAsTheySpread()
    {
        Play();
        Vector3 close = camera.transform.position;
        // Players 1 and 2 stand at -9 and -3, so the camera centres on -6. When they spread apart,
        // the camera follows the new midpoint and moves back by more than 1 in z.
        Assert.Equal(-6f, close.x, 1);
        Press("Horizontal P2", 1f, 1f);
        Engine.Run(1.5f);
        float middle = (Player(1).transform.position.x + Player(2).transform.position.x) / 2f;
        Assert.Equal(middle, camera.transform.position.x, 1);
        Assert.True(camera.transform.position.z < close.z - 1f);
    }

    [Fact]
    public void PauseFreezesPlayersAndClockAndResumes()
    {
        Play();
        Press("pause");
        Text clock = camera.GetComponent<Ajastin>().TimerUI;
        string stopped = clock.text;
        Vector3 at = Player(1).transform.position;
        Assert.True(Cam.pauseUI.activeSelf);
        Assert.False(Cam.Bars[0].activeSelf);
        Assert.False(Cam.Pommisade.activeSelf);
        Press("Horizontal P1", 1f, 1f);
        Assert.Equal(stopped, clock.text);
        Assert.Equal(at.x, Player(1).transform.position.x);
        Press("pause");
        Assert.False(Cam.pauseUI.activeSelf);
        Assert.True(Cam.Bars[0].activeSelf);
        Assert.True(Cam.Pommisade.activeSelf);
        Engine.Run(0.5f);
        Assert.NotEqual(stopped, clock.text);
    }

    [Fact]
    public void TimerCountsDownThenGameOverThenLeaderboard()
    {
        Play();
        Ajastin timer = camera.GetComponent<Ajastin>();
        // About 2 s of the 2:00 clock have run by now. After 118.5 s more it reads 0:0:0, and the
        // players and their weapons are gone.
        Assert.Matches(@"^1:58:\d+$", timer.TimerUI.text);
        GameObject weapon = Player(1).GetComponent<Guns>().wpn;
        Engine.Run(118.5f);
        Assert.Equal("0:0:0", timer.TimerUI.text);
        Assert.True(timer.GameOver.enabled);
        Assert.False(Player(1).activeSelf);
        Assert.Throws<MissingReferenceException>(() => weapon.transform);
        Assert.False(timer.Leaderboard.activeSelf);
        Engine.Run(1f);
        Assert.False(timer.GameOver.enabled);
        Assert.True(timer.Leaderboard.activeSelf);
        // On the leaderboard, two pause taps neither restart the clock nor bring back the HUD.
        Press("pause");
        Engine.Run(0.3f);
        Press("pause");
        Assert.False(timer.Timer);
        Assert.False(Cam.Bars[0].activeSelf);
        Assert.False(Cam.Pommisade.activeSelf);
    }

    [Fact]
    public void LeaderboardListsEachPlayerOnceByKillsWhenKillsTie()
    {
        Play();
        Combat(2).Kills = 2;
        Combat(4).Kills = 1;
        Engine.Run(120f);
        Text[] rows = camera.GetComponent<Ajastin>().Leaderboard.GetComponent<ScoreSystem>().leaderboardTexts;
        // Players 1 and 3 tie at 0 and stay in number order. Players 3 and 4 are listed even
        // though they never joined.
        Assert.Equal(new[] { "Player 2            2", "Player 4            1", "Player 1            0", "Player 3            0" }, rows.Select(r => r.text));
    }

    [Fact]
    public void RestartReturnsToAnEmptyLobby()
    {
        Play();
        Press("Horizontal P1", 1f, 0.5f);
        // Restart is refused while play goes on. From the leaderboard it is taken, empties every
        // slot and puts player 1 back at -9.
        Assert.False(Program.Click("restart"));
        Engine.Run(120f);
        Assert.True(Program.Click("restart"));
        Assert.False(camera.GetComponent<Ajastin>().Leaderboard.activeSelf);
        Assert.All(Enumerable.Range(1, 4), slot => Assert.Equal("Press (A)", Label(slot)));
        Assert.True(Cam.btn[1].activeSelf);
        Assert.False(Cam.btn[0].activeSelf);
        Assert.DoesNotContain(true, Cam.ActivePlayers);
        Assert.False(Player(1).activeSelf);
        Assert.Equal(-9f, Player(1).transform.position.x);
        Join(3, 4);
        Assert.True(Cam.btn[0].activeSelf);
    }

    [Fact]
    public void QuitButtonOnThePauseScreenEndsTheProgram()
    {
        Play();
        Assert.False(Program.Click("quit"));
        Press("pause");
        Assert.True(Program.Click("quit"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void HudBarsStartFull()
    {
        // After one frame, all four players have health and energy at 100 of 100, whether they
        // joined or not.
        Engine.Frame();
        foreach (GameObject player in Cam.Players)
        {
            PlayerCombat combat = player.GetComponent<PlayerCombat>();
            Assert.Equal(100f, combat.healthBar.value);
            Assert.Equal(100f, combat.healthBar.maxValue);
            Assert.Equal(100f, combat.energyBar.value);
        }
    }

    [Fact]
    public void PlayersRunTurnJumpOnceMoreAndLandOnEachOther()
    {
        Play();
        Press("Jump P1");
        Assert.True(Player(1).transform.position.y > 0.5f);
        Assert.False(Player(1).GetComponent<PlayerMovement>().isGrounded);
        Engine.Run(0.2f);
        // A press in the air gives one fresh boost above 6.5. The next air press gives none.
        Press("Jump P1");
        Assert.True(Body(1).velocity.y > 6.5f);
        Engine.Run(0.2f);
        Press("Jump P1");
        Assert.True(Body(1).velocity.y < 5f);
        Engine.Run(2f);
        Assert.True(Player(1).GetComponent<PlayerMovement>().isGrounded);
        Assert.Equal(0f, Player(1).transform.position.y, 1);

        // Dropped 3 above player 1, player 2 comes to rest on top of player 1 at y = 2 and counts
        // as grounded.
        Player(2).transform.position = Player(1).transform.position + new Vector3(0f, 3f, 0f);
        Engine.Run(1.5f);
        Assert.Equal(2f, Player(2).transform.position.y, 1);
        Assert.True(Player(2).GetComponent<PlayerMovement>().isGrounded);

        Press("Horizontal P1", 1f, 0.5f);
        Assert.True(Player(1).transform.position.x > -7f);
        // Facing right gives a negative rotation y, and facing left a positive one.
        Assert.True(Player(1).transform.rotation.y < 0f);
        Press("Horizontal P1", -1f, 0.5f);
        Assert.True(Player(1).transform.rotation.y > 0f);

        Press("X 2nd P1", 1f);
        Assert.Equal(1f, Player(1).GetComponent<PlayerMovement>().aimPoint.up.x, 2);
    }

    [Fact]
    public void HookCatchesTheCeilingPullsUpAndCanBePulledDown()
    {
        Play();
        Press("Hook P2");
        Assert.True(Rope(2).enabled);
        Assert.False(Body(2).useGravity);
        // Without gravity, the hook pulls player 2 above y = 8. The rope runs from 1 above the
        // player up to the catch point at y = 12.
        Engine.Run(1.5f);
        Assert.True(Player(2).transform.position.y > 8f);
        Assert.Equal(Player(2).transform.position.y + 1f, Rope(2).GetPosition(0).y, 1);
        Assert.Equal(12f, Rope(2).GetPosition(1).y, 1);
        float high = Player(2).transform.position.y;
        Press("Vertical P2", -1f, 0.3f);
        Assert.True(Player(2).transform.position.y < high - 1f);
    }

    [Fact]
    public void DpadCyclesWeaponsWithIconWeaponAndHud()
    {
        Play();
        Guns guns = Player(1).GetComponent<Guns>();
        Input.SetAxis("Inv P1", 1f);
        Press("D-Pad X P1", 1f);
        // The weapon icon is the only sprite renderer in the scene. It shows 2.5 above player 1
        // while Inv is held.
        SpriteRenderer icon = Engine.Objects.Select(o => o.GetComponent<SpriteRenderer>()).Single(r => r != null);
        Assert.Equal("bazooka", icon.sprite.name);
        Assert.Equal(2.5f, icon.transform.position.y - Player(1).transform.position.y, 2);
        Assert.Equal("bazooka", Combat(1).gunHudImage.sprite.name);
        Assert.Equal("Bazooka(Clone)", guns.wpn.name);
        Engine.Run(0.5f);
        // From the bazooka at 1, two left taps go to 0 and then wrap round to 3, the pistol.
        Press("D-Pad X P1", -1f);
        Engine.Run(0.5f);
        Press("D-Pad X P1", -1f);
        Assert.Equal(3, guns.ActiveWpn);
        Assert.Equal("pistol", icon.sprite.name);
        Input.SetAxis("Inv P1", 0f);
        Press("Horizontal P1", -1f, 0.5f);
        Assert.Throws<MissingReferenceException>(() => icon.transform);
        Assert.True(guns.wpn.transform.position.x < Player(1).transform.position.x);
        Assert.True(guns.wpn.GetComponent<Animator>().GetBool("Left"));
    }

    [Fact]
    public void KatanaHitsTheNeighbourForTwenty()
    {
        Play();
        Approach();
        Press("Shoot P1", 1f, 0.02f);
        // The katana takes 20 health and costs 20 energy. Energy refills at 10 a second, so the
        // 0.02 s tap leaves 100 - 20 + 0.2 = 80.2.
        Assert.Equal(80f, Combat(2).healthBar.value);
        Assert.Equal(80.2f, Combat(1).Energy, 2);
    }

    [Fact]
    public void RifleAndPistolShotsTakeFive()
    {
        Play();
        Select(1, 2);
        Press("Shoot P1", 1f, 0.02f);
        Assert.Equal(80.2f, Combat(1).Energy, 2);
        Engine.Run(1f);
        Assert.Equal(95f, Combat(2).healthBar.value);
        Select(1, 1);
        Press("Shoot P1", 1f, 0.02f);
        Engine.Run(1f);
        Assert.Equal(90f, Combat(2).healthBar.value);
    }

    [Fact]
    public void RocketExplodesOnContactAndHurtsByDistance()
    {
        Play();
        Select(1, 1);
        Press("Shoot P1", 1f, 0.02f);
        // The bazooka costs 30, which leaves 70.2. The blast takes between 35 and 45 from player 2
        // and nothing from the shooter.
        Assert.Equal(70.2f, Combat(1).Energy, 2);
        Assert.Contains(Engine.Objects, o => o.name == "Rocket(Clone)");
        Engine.Run(2f);
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Rocket(Clone)");
        Assert.InRange(Combat(2).healthBar.value, 55f, 65f);
        Assert.Equal(100f, Combat(1).healthBar.value);
    }

    [Fact]
    public void KilledPlayerCreditsTheKillerAndRespawnsFrozenWithFullBars()
    {
        Play();
        Approach();
        // At 20 a swing, player 2 dies within the 2.5 s. It comes back at a spawn point, frozen
        // and with full bars, and is freed a second later.
        Press("Shoot P1", 1f, 2.5f);
        Assert.Equal(1, Combat(1).Kills);
        Assert.Contains(Player(2).transform.position.x, new[] { -9f, -3f, 3f, 9f });
        Assert.True(Body(2).isKinematic);
        Assert.Equal(100f, Combat(2).healthBar.value);
        Assert.Equal(100f, Combat(2).energyBar.value);
        float energy = Combat(1).Energy;
        Engine.Run(1f);
        Assert.False(Body(2).isKinematic);
        Assert.Equal(energy + 10f, Combat(1).Energy, 1);
    }

    [Fact]
    public void BombsFallAfterTwentySecondsOnWhoeverIsUnder()
    {
        Play();
        PommiSade rain = Cam.Pommisade.GetComponent<PommiSade>();
        rain.min_X = rain.max_X = -9f;
        // Starting at 2 matches the clock when Play returns. The loop counts frames until player 1
        // is first hurt, and the 30 s cap ends it if no bomb lands.
        float seconds = 2f;
        for (; Combat(1).healthBar.value == 100f && seconds < 30f; seconds += Time.deltaTime)
        {
            Engine.Frame();
        }
        Assert.InRange(seconds, 22f, 25f);
        Assert.Equal(100f, Combat(2).healthBar.value);
    }

    [Fact]
    public void WeaponsNeedTheEnergyTheirCheckAsksFor()
    {
        Play();
        Guns guns = Player(1).GetComponent<Guns>();
        // Each pair is a weapon index and its cost. With energy exactly at the cost the shot does
        // not fire, so only the 0.2 refill is added. With one more than the cost it fires and
        // leaves 1.2.
        foreach (var (weapon, cost) in new[] { (0, 20f), (1, 30f), (2, 20f), (3, 20f) })
        {
            guns.ActiveWpn = weapon;
            Combat(1).Energy = cost;
            Press("Shoot P1", 1f, 0.02f);
            Assert.Equal(cost + 0.2f, Combat(1).Energy, 2);
            Combat(1).Energy = cost + 1f;
            Press("Shoot P1", 1f, 0.02f);
            Assert.Equal(1.2f, Combat(1).Energy, 2);
            Engine.Run(2f);
        }
    }

    [Fact]
    public void OnlyAnotherPlayerGetsTheKill()
    {
        Play();
        // Damage a player does to itself, or with attacker 0, credits no one. The same damage from
        // player 2 credits player 2.
        Combat(1).TakeDamage(5f, 1);
        Combat(2).TakeDamage(5f, 0);
        Assert.Equal(0, Combat(1).Kills + Combat(2).Kills);
        Engine.Frame();
        Combat(1).TakeDamage(5f, 2);
        Assert.Equal(1, Combat(2).Kills);
    }

    [Fact]
    public void HookLetsGoOnTheSecondPressAndCatchesOnlyHookableGeometry()
    {
        Play();
        Press("Hook P2");
        Engine.Run(0.5f);
        Press("Hook P2");
        Assert.False(Rope(2).enabled);
        Assert.True(Body(2).useGravity);
        Engine.Run(2f);
        Assert.True(Player(2).GetComponent<PlayerMovement>().isGrounded);
        // Aimed straight right, player 1's hook catches nothing, so no rope shows.
        Press("X 2nd P1", 1f);
        Press("Hook P1");
        Assert.False(Rope(1).enabled);
    }
}
