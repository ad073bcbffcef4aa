/*
 * Runs the game end to end by feeding typed command lines to a Host, which answers each line with
 * a status string. The tests then check that string and the live scene objects. The constructor
 * runs once per test and zeroes the static saved energy that levels read. Helpers start a level,
 * step simulated time until a condition holds, and spawn enemies, shots or kills directly to build
 * each case. Tests run one at a time because of the assembly attribute below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in's world is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test drives the example's own scenes with the host's typed input.</summary>
public class GameTests{
	/// <summary>
	/// Built anew for every test, because xUnit makes a fresh class instance per test.
	/// </summary>
	readonly Host host;

	public GameTests(){
		// Several tests set this static to 7 or 10, and it would otherwise carry into later tests.
		// It is reset before the host is built.
		GameManager.energySave = 0;
		host = new Host();
	}

	/// <summary>
	/// The seed "" is dropped on the first step, so the result is the status returned by the last
	/// line only. For example, Do("move 0 1", "wait 2") returns the status after the wait. An empty
	/// argument list returns "".
	/// </summary>
	string Do(params string[] lines) => lines.Aggregate("", (status, line) => host.Run(line));

	GameManager StartLevel(){
		// The one-second wait lets the level scene load, so GameManager.Get finds the level's
		// manager.
		Do("click StartGame", "wait 1");
		return GameManager.Get();
	}

	bool Until(Func<bool> condition, float seconds){
		// t advances by Time.deltaTime after each 0.02-second wait, so the bound counts simulated
		// seconds, not loop passes.
		for(float t = 0; t < seconds && !condition(); t += Time.deltaTime) Do("wait 0.02");
		// The condition is checked once more after the loop, so a condition that turns true on the
		// last step still counts as met.
		return condition();
	}

	static T[] All<T>() where T: Component => Object.FindObjectsOfType<T>();
	static List<GameObject> Creatures(GameManager game) => game.groups.SelectMany(group => group.minions).ToList();
	static Vector3 Player() => GameObject.FindWithTag("Player").transform.position;
	/// <summary>
	/// Copies the first EnemySpawner's prefab straight into place, skipping the spawner's timing.
	/// It throws if the scene has no EnemySpawner.
	/// </summary>
	static Health Enemy(float x, float z) => Object.Instantiate(All<EnemySpawner>()[0].enemyPrefab, new Vector3(x, 0, z), Quaternion.identity).GetComponent<Health>();
	/// <summary>
	/// Every test treats one 1000-point hit as a kill.
	/// </summary>
	static void Kill(Component body) => body.GetComponent<Health>().Damage(1000);
	/// <summary>
	/// Reads the private hitDamage field by reflection. If the field is missing, GetField returns
	/// null and GetValue throws.
	/// </summary>
	static float HitDamage(Projectile projectile) => (float)typeof(Projectile).GetField("hitDamage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(projectile);

	[Fact]
	public void StartGameHidesTheButtonsAndLoadsTheFirstLevel(){
		TitleManager title = All<TitleManager>()[0];
		Assert.Contains("scene=Level1 Tutorial", Do("click StartGame"));
		Assert.False(title.buttons.activeSelf);
	}

	[Fact]
	public void CreditsToggleShowsThenHidesTheCredits(){
		Assert.Contains("buttons=shown credits=shown", Do("click CreditsToggle"));
		Assert.Contains("credits=hidden", Do("click CreditsToggle"));
	}

	[Fact]
	public void QuitEndsTheGame(){
		bool quit = false;
		Action onQuit = () => quit = true;
		// The handler is attached only around the click and removed before the assert, so later
		// tests never write to this captured local.
		Application.quitting += onQuit;
		Do("click QuitGame");
		Application.quitting -= onQuit;
		Assert.True(quit);
	}

	[Fact]
	public void ALevelStartsWithOneGroupAroundThePlayerAndTheSavedEnergy(){
		GameManager.energySave = 7;
		GameManager game = StartLevel();
		Group group = Assert.Single(game.groups);
		Assert.Equal(game.startingCreatures, group.minions.Count);
		Assert.Equal(game.startingCreatures, game.creatureCount);
		// Every starting creature must spawn within 6 units of the player; the extra 0.01 allows
		// for float error.
		Assert.All(group.minions, creature => Assert.InRange(Vector3.Distance(creature.transform.position, Player()), 0, 6.01f));
		Assert.Contains("energy=7/10", Do("wait 0.02"));
	}

	[Fact]
	public void TheSelectedGroupFollowsThePlayer(){
		GameManager game = StartLevel();
		// Two seconds of forward input carry the player to z of about 10, about 5 units per
		// second. The second wait lets the group settle around the stopped player.
		Do("move 0 1", "wait 2", "move 0 0", "wait 2");
		Assert.InRange(Player().z, 9.9f, 10.2f);
		Assert.All(Creatures(game), creature => Assert.InRange(Vector3.Distance(creature.transform.position, Player()), 0, 2.01f));
	}

	[Fact]
	public void CreaturesTurnToTheAimAndFire(){
		GameManager game = StartLevel();
		Do("mouse 600 300", "fire on", "wait 0.1");
		Assert.All(Creatures(game), creature => {
			Assert.True(creature.GetComponent<Shooting>().IsShooting);
			// A yaw between 45 and 135 degrees means each creature faces roughly +x, toward the
			// point under the cursor at 600 300.
			Assert.InRange(creature.transform.eulerAngles.y, 45, 135);
		});
		Assert.NotEmpty(All<Projectile>());
	}

	[Fact]
	public void AimingOffTheGroundStopsTheFire(){
		GameManager game = StartLevel();
		Do("mouse 400 600", "fire on");
		Assert.True(game.groups[0].minions[0].GetComponent<Shooting>().IsShooting);
		// The cursor stays fixed while the player walks for 5.2 seconds. Every creature must have
		// stopped firing by the end.
		Do("move 0 1", "wait 5.2");
		Assert.All(Creatures(game), creature => Assert.False(creature.GetComponent<Shooting>().IsShooting));
	}

	[Fact]
	public void ShotsKillAnEnemyAtTheAimAndSpareTheCreatures(){
		GameManager game = StartLevel();
		Health enemy = Enemy(5, 0);
		// The enemy at (5, 0) lies on the +x aim line of the cursor at 600 300, so friendly shots
		// must reach it without hurting their own side.
		Do("mouse 600 300", "fire on", "wait 1");
		Assert.True(enemy.isDead);
		Assert.All(Creatures(game), creature => Assert.False(creature.GetComponent<Health>().isDead));
	}

	Projectile Fire(ProjectileEffect effect, float x, float z, float direction, float range = 10){
		GameObject prefab = GameManager.Get().creaturePrefab.GetComponent<Shooting>().projectilePrefab;
		// The shot starts at height 1 and flies only along x at 10 units per second. A direction
		// of 1 sends it toward +x and -1 toward -x.
		GameObject shot = Object.Instantiate(prefab, new Vector3(x, 1, z), Quaternion.identity);
		shot.GetComponent<Projectile>().Set(0, 10, 5, range, effect);
		shot.GetComponent<Rigidbody>().velocity = new Vector3(10 * direction, 0, 0);
		return shot.GetComponent<Projectile>();
	}

	[Fact]
	public void DefaultStopsAtTheFirstHitWhilePiercingGoesOn(){
		StartLevel();
		// The two lanes are 4 units apart in z, so each shot meets only its own pair of enemies,
		// at x 3 and 5.
		Health[] defaultLane = {Enemy(3, -20), Enemy(5, -20)}, piercingLane = {Enemy(3, -24), Enemy(5, -24)};
		Fire(ProjectileEffect.Default, 0, -20, 1);
		Fire(ProjectileEffect.Piercing, 0, -24, 1);
		Do("wait 1");
		Assert.Equal(new[]{true, false}, defaultLane.Select(enemy => enemy.isDead));
		Assert.Equal(new[]{true, true}, piercingLane.Select(enemy => enemy.isDead));
	}

	[Fact]
	public void OnlyGhostsPassWallsAndEveryShotEndsAtItsRange(){
		StartLevel();
		// The spent shot has range 3, so at 10 units per second it should be gone after about 0.3
		// seconds, inside the 0.5-second wait.
		Projectile stopped = Fire(ProjectileEffect.Default, -9, -5, -1), ghost = Fire(ProjectileEffect.Ghost, -9, 5, -1), spent = Fire(ProjectileEffect.Ghost, 0, -20, 1, 3);
		Do("wait 0.5");
		Assert.True(stopped == null);
		// In 0.5 seconds the ghost travels about 5 units from x -9 to x -14. It must get past x
		// -12.5, while the default shot on a parallel path must already be destroyed.
		Assert.True(ghost != null && ghost.transform.position.x < -12.5f);
		Assert.True(spent == null);
	}

	[Fact]
	public void AnExplosionHurtsEveryOtherTeamBodyInItsRadiusAfterItsDelay(){
		StartLevel();
		Health hit = Enemy(3, -20), near = Enemy(5, -20);
		// The cocoon at x 1 is 2 units from the struck enemy at x 3, the same distance as the
		// enemy at x 5. Its survival shows the blast skips same-team bodies.
		GameObject cocoon = Object.Instantiate(GameManager.Get().bozzoloPrefab, new Vector3(1, 0, -20), Quaternion.identity);
		cocoon.GetComponent<Cocoon>().Set(new List<Powerup>());
		Fire(ProjectileEffect.Explosive, 0, -20, 1);
		// The shot reaches x 3 at about 0.3 seconds and kills on impact. The blast on the second
		// enemy must come only after the later wait.
		Do("wait 0.3");
		Assert.True(hit.isDead);
		Assert.False(near.isDead);
		Assert.NotEmpty(All<ExplosionPrefab>());
		Do("wait 0.5");
		Assert.True(near.isDead);
		Assert.False(cocoon.GetComponent<Health>().isDead);
	}

	[Fact]
	public void EnemiesSpawnThenChaseAttackAndRoam(){
		GameManager game = StartLevel();
		// The level reports three enemies, but none exists yet; the first appears within 1.2
		// seconds.
		Assert.Equal(3, game.enemyCount);
		Assert.Empty(All<EnemyController>());
		Do("wait 1.2");
		EnemyController enemy = Assert.Single(All<EnemyController>());
		Shooting shooting = enemy.GetComponent<Shooting>();
		NavMeshAgent agent = enemy.GetComponent<NavMeshAgent>();
		Do("move 1 0", "wait 3", "move 0 0");
		// After the player moves about 15 units along +x and stops, the enemy must come back past
		// x 24.5 within 2 seconds.
		Assert.True(Until(() => enemy.transform.position.x < 24.5f, 2));
		Vector3 nearest = Creatures(game).Select(creature => creature.transform.position).OrderBy(p => (p - enemy.transform.position).sqrMagnitude).First();
		// The agent must be heading to within 3 units of the creature nearest to it.
		Assert.Equal(0, Vector3.Distance(agent.destination, nearest), 3);
		Assert.True(Until(() => shooting.IsShooting, 3));
		// Once the enemy starts shooting it keeps firing for at least 1.9 seconds and stops within
		// the next 0.2, so one attack lasts about two seconds.
		Assert.False(Until(() => !shooting.IsShooting, 1.9f));
		Assert.True(Until(() => !shooting.IsShooting, 0.2f));
		Vector3 stop = enemy.transform.position;
		Assert.InRange(Vector3.Distance(agent.destination, stop), 0, 5);
	}

	void ClearLevel(){
		// The 7.1-second wait lets the remaining spawns appear. Only bodies with EnemyDeath are
		// then killed, and one more step lets the level react.
		Do("wait 7.1");
		foreach(EnemyDeath enemy in All<EnemyDeath>()) Kill(enemy);
		Do("wait 0.02");
	}

	[Fact]
	public void ATurretAlwaysFiresAtThePlayer(){
		StartLevel();
		ClearLevel();
		Do("move 1 0", "wait 1");
		// The turret is still found after ClearLevel has killed every body carrying EnemyDeath.
		EnemyTarget turret = Assert.Single(All<EnemyTarget>());
		Shooting shooting = turret.GetComponent<Shooting>();
		Assert.True(shooting.IsShooting);
		Assert.Equal(Player().x, shooting.ShootingTarget.position.x, 3);
	}

	[Fact]
	public void DeathStopsABodyOnceGivesEnergyAndLeavesTheGroup(){
		GameManager game = StartLevel();
		Do("wait 1.2");
		Health enemy = All<EnemyDeath>()[0].GetComponent<Health>();
		int deaths = 0;
		enemy.OnDeath += () => deaths++;
		Kill(enemy);
		// The second lethal hit on a dead body must not raise OnDeath again.
		Kill(enemy);
		Assert.Equal(1, deaths);
		// With saved energy zero, this one enemy death leaves energy at 6.
		Assert.Equal(6, game.energy);
		Assert.False(enemy.GetComponent<Shooting>().enabled || enemy.GetComponent<NavMeshAgent>().enabled || enemy.GetComponent<Animator>().enabled);
		Assert.EndsWith("sounds=Death", Do("wait 0.02"));
		Assert.Contains(All<Transform>(), t => t.gameObject.name == "DeathVisual");
		Do("wait 0.5");
		// Unity's overloaded == reports a destroyed object as null, so this checks the body was
		// removed within 0.5 seconds.
		Assert.True(enemy == null);

		GameObject creature = game.groups[0].minions[0];
		Kill(creature.transform);
		Assert.DoesNotContain(creature, game.groups[0].minions);
		// Killing one of the three creatures removes it from its group and drops the count from 3
		// to 2.
		Assert.Equal(2, game.creatureCount);
	}

	[Fact]
	public void AnEnemysEnergyStopsAtTheMaximum(){
		GameManager.energySave = 10;
		GameManager game = StartLevel();
		Do("wait 1.2");
		Kill(All<EnemyDeath>()[0]);
		Assert.Equal(10, game.energy);
	}

	[Fact]
	public void LosingTheLastCreatureAfterACocoonEndsTheGame(){
		GameManager game = StartLevel();
		Do("key Space");
		// Space turns one creature into a cocoon and leaves two minions, yet the count stays 3.
		Assert.Equal(3, game.creatureCount);
		foreach(Health body in All<Health>().Where(body => body.Team == 0)) Kill(body);
		Assert.Equal(0, game.energy);
		Assert.Contains("scene=GameOverScreen buttons=shown", Do("wait 0.02"));
	}

	[Fact]
	public void ClearingTheLevelLoadsTheNextWithTheEnergy(){
		GameManager game = StartLevel();
		Do("wait 1.2");
		Kill(All<EnemyDeath>()[0]);
		Assert.Contains("scene=Level1 Tutorial", Do("wait 0.02"));
		ClearLevel();
		Assert.Equal("Level2", SceneManager.GetActiveScene().name);
		Assert.Equal(7, GameManager.energySave);
		Assert.Equal(7, GameManager.Get().energy);
	}

	[Fact]
	public void TabSelectsTheNextGroupToLeadWhileTheOtherTrails(){
		GameManager game = StartLevel();
		// The 10.1-second wait lets the cocoon hatch a second group; the hatch test below shows it
		// happens between 9.9 and 10.1 seconds.
		Do("key Space", "wait 10.1", "key Tab");
		Assert.Equal(1, game.selectedGroupIndex);
		Assert.All(game.groups[1].minions, creature => Assert.True(creature.transform.Find("HaloEffect").gameObject.activeSelf));
		Assert.All(game.groups[0].minions, creature => Assert.False(creature.transform.Find("HaloEffect").gameObject.activeSelf));
		Do("move 0 1", "wait 3", "move 0 0", "wait 3");
		Transform leader = game.groups[1].groupCenter, trailer = game.groups[0].groupCenter;
		Assert.Equal(0, Vector3.Distance(leader.position, Player()), 2);
		// The trailing group's center must stay between followDistance minus 0.2 and
		// followDistance from the leader.
		Assert.InRange(Vector3.Distance(trailer.position, leader.position), game.followDistance - 0.2f, game.followDistance);
		// With two groups, Tab wraps from index 1 back to 0.
		Do("key Tab");
		Assert.Equal(0, game.selectedGroupIndex);
	}

	[Fact]
	public void SpaceTurnsTheFirstCreatureIntoACocoon(){
		GameManager game = StartLevel();
		GameObject first = game.groups[0].minions[0];
		Vector3 position = first.transform.position;
		Do("key Space");
		Assert.Equal(position, Assert.Single(All<Cocoon>()).transform.position);
		Assert.True(first == null);
		Assert.Equal(2, game.groups[0].minions.Count);
		Assert.Equal(2, game.energy);
		Do("key Space");
		Assert.Single(All<Cocoon>());
	}

	[Fact]
	public void ACocoonRemovesAGroupItEmptiesAndKeepsTheVeryLastCreature(){
		GameManager.energySave = 10;
		GameManager game = StartLevel();
		Do("key Space", "wait 10.1", "key Tab");
		Kill(game.groups[1].minions[0].transform);
		// Group 1 has a single creature left here. Turning it into a cocoon removes the group and
		// sends the selection back to 0.
		Do("key Space");
		Assert.Single(game.groups);
		Assert.Equal(0, game.selectedGroupIndex);
		Kill(game.groups[0].minions[0].transform);
		GameObject last = game.groups[0].minions[0];
		// Space on a group's only remaining creature leaves that creature in place.
		Do("key Space");
		Assert.True(last != null);
		Assert.Equal(new[]{last}, game.groups[0].minions);
	}

	[Fact]
	public void AGroupWhoseCreaturesAllDieIsRemovedAndSpaceUsesTheNext(){
		GameManager.energySave = 10;
		GameManager game = StartLevel();
		Do("key Space", "wait 10.1", "key Tab");
		// The list is copied first because each kill removes the creature from minions while the
		// loop is running.
		game.groups[1].minions.ToList().ForEach(creature => Kill(creature.transform));
		Assert.Single(game.groups);
		Assert.Equal(0, game.selectedGroupIndex);
		Do("key Space");
		Assert.Single(All<Cocoon>());
		Assert.Equal(4, game.energy);
	}

	[Fact]
	public void ACocoonHatchesANewGroupWithANewPowerupUnlessKilled(){
		GameManager.energySave = 10;
		GameManager game = StartLevel();
		Do("key Space", "wait 9.9");
		Assert.Single(game.groups);
		string status = Do("wait 0.2");
		Assert.Equal(2, game.groups[1].minions.Count);
		Powerup powerup = Assert.Single(game.groups[0].powerups);
		Assert.Contains($"powerup={powerup.icon.name}", status);
		// Five seconds after the hatch, the status reports that no powerup is showing.
		Assert.Contains("powerup=none", Do("wait 5"));
		Do("key Space", "wait 1");
		// The second cocoon is killed before it can hatch, so the group count stays at 2 after ten
		// more seconds.
		Kill(Assert.Single(All<Cocoon>()));
		Do("wait 10");
		Assert.Equal(2, game.groups.Count);
	}

	[Fact]
	public void PowerupsOnHatchedCreaturesStackAndTheWeaponReplacesTheGun(){
		GameManager game = StartLevel();
		List<Powerup> powerups = PowerupManager.Get().powerups;
		WeaponPowerup ghost = powerups.OfType<WeaponPowerup>().Single(weapon => weapon.projectileEffect == ProjectileEffect.Ghost);
		// Each non-weapon powerup is added twice to group 0. The pool is then cut down to the
		// ghost weapon, so the hatch can only draw it.
		game.groups[0].powerups.AddRange(powerups.Where(powerup => !(powerup is WeaponPowerup)).SelectMany(powerup => new[]{powerup, powerup}));
		powerups.RemoveAll(powerup => powerup != ghost);
		Do("key Space", "wait 10.1");
		Shooting gun = game.groups[1].minions[0].GetComponent<Shooting>();
		Assert.Equal((ghost.projectilePrefab, ghost.shootingInterval, ProjectileEffect.Ghost), (gun.projectilePrefab, gun.shootingInterval, gun.projectileEffect));
		Assert.Equal((4f, 4f), (gun.bonusDamageMultiplier, gun.bonusFireRateMultiplier));
		// With group 0 gone, only the two hatched ghost shooters can fire, which keeps the
		// projectile count between 7 and 10 after half a second.
		game.groups[0].minions.ToList().ForEach(creature => Kill(creature.transform));
		Do("mouse 600 300", "fire on", "wait 0.5");
		Assert.InRange(All<Projectile>().Length, 7, 10);
		Assert.All(All<Projectile>(), projectile => Assert.Equal(ghost.projectileDamage * 4, HitDamage(projectile)));
	}

	[Fact]
	public void EffectsPlayOnceMusicLoopsAndTheManagerOutlivesLoads(){
		AudioManager audio = AudioManager.Get();
		AudioClip theme = new AudioClip{name = "Theme"}, battle = new AudioClip{name = "Battle"};
		audio.PlayMusic(theme);
		// A second PlayMusic call replaces the looping clip rather than queuing it.
		audio.PlayMusic(battle);
		Assert.True(audio.musicSource.loop && audio.musicSource.isPlaying);
		Assert.Same(battle, audio.musicSource.clip);
		StartLevel();
		// The same manager instance survives the level load.
		Assert.Same(audio, AudioManager.Get());
		Assert.True(audio != null);
		Do("key Space");
		Assert.EndsWith("sounds=CocoonSpawn", Do("wait 0.02"));
		Assert.False(audio.effectsSource.loop);
		foreach(Health body in All<Health>().Where(body => body.Team == 0)) Kill(body);
		Do("wait 0.04");
		// After the game-over load, exactly one AudioManager exists, and it is the one Get
		// returns.
		Assert.Same(AudioManager.Get(), Assert.Single(All<AudioManager>()));
	}
}
