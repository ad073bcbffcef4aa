// The host's part of the engine for this game: the scenes in build order, their objects and the
// prefabs they instantiate, built in code in place of scene and prefab files. Art and sound are
// blank named placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes{
	public const int groundLayer = 8;

	public static void Register(){
		SceneManager.AddScene("Title", Title);
		SceneManager.AddScene("Level1 Tutorial", () => Level(false));
		SceneManager.AddScene("Level2", () => Level(true));
		SceneManager.AddScene("GameOverScreen", Title);
	}

	static void Title(){
		GameObject audio = Make("AudioManager");
		Add<AudioManager>(audio, "effectsSource", audio.AddComponent<AudioSource>(), "musicSource", audio.AddComponent<AudioSource>());
		// Each button calls the public method it is named after.
		GameObject buttons = Make("Buttons");
		foreach(string method in new[]{"StartGame", "CreditsToggle", "QuitGame"}) Make(method, buttons);
		GameObject credits = Make("CreditsPage");
		credits.SetActive(false);
		Add<TitleManager>(Make("TitleManager"), "buttons", buttons, "CreditsPage", credits);
	}

	static void Level(bool turret){
		GameObject ground = Make("Ground");
		ground.tag = "Ground";
		ground.layer = groundLayer;
		Box(ground, new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));
		GameObject wall = Make("Wall", null, new Vector3(-12, 0, 0));
		wall.tag = "Wall";
		Box(wall, new Vector3(0, 1.5f, 0), new Vector3(1, 3, 20));
		GameObject camera = Make("Main Camera", null, new Vector3(0, 20, 0));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		GameObject player = Make("Player");
		player.tag = "Player";
		Add<PlayerMovement>(player, "movementSpeed", 5f);
		Add<PlayerTarget>(player, "shootingCircleRadius", 5f, "target", Make("Target", player).transform, "groundLayer", (LayerMask)(1 << groundLayer));

		GameObject hit = Engine.Prefab("HitVisual"), death = Engine.Prefab("DeathVisual"), spawn = Engine.Prefab("SpawnVisual");
		AudioClip deathAudio = Clip("Death");
		GameObject explosion = Engine.Prefab("Explosion");
		Add<ExplosionPrefab>(explosion, "explosionRadius", 3f, "explosionDamage", 5f, "damageDelay", 0.5f);
		Dictionary<ProjectileEffect, GameObject> projectiles = Enum.GetValues<ProjectileEffect>().ToDictionary(effect => effect, effect => {
			GameObject projectile = Engine.Prefab(effect + "Projectile");
			Add<Projectile>(projectile, "hitVisualPrefab", hit, "hitAudio", Clip("Hit"), "explosionPrefab", explosion);
			projectile.AddComponent<Rigidbody>();
			Box(projectile, new Vector3(), new Vector3(0.3f, 0.3f, 0.3f));
			return projectile;
		});

		GameObject creature = Body("Creature", 0, 10f);
		Add<NavMeshAgent>(creature, "speed", 7f);
		Add<FollowingMovement>(creature, "followDistance", 2f);
		Gun(creature, projectiles[ProjectileEffect.Default], 15f, 2f, 0.5f, 12f);
		Add<CreatureTarget>(creature, "shooting", creature.GetComponent<Shooting>());
		Add<PlayerCreatureDeath>(creature, "deathAudio", deathAudio, "deathVisual", death);
		Part("HaloEffect", creature).SetActive(false);
		GameObject group = Engine.Prefab("GroupCenter");
		Add<NavMeshAgent>(group, "speed", 6f);
		group.AddComponent<FollowingMovement>();
		GameObject cocoon = Body("Cocoon", 0, 5f);
		Add<CreatureDeath>(cocoon, "deathAudio", deathAudio, "deathVisual", death);
		Add<Cocoon>(cocoon, "creaturePrefab", creature, "count", 2, "spawnVisual", spawn, "spawnAudio", Clip("CocoonSpawn"), "readyAudio", Clip("CocoonReady"));
		GameObject enemy = Body("Enemy", 1, 4f);
		Add<NavMeshAgent>(enemy, "speed", 3f, "stoppingDistance", 0.5f);
		enemy.AddComponent<Animator>();
		Gun(enemy, projectiles[ProjectileEffect.Default], 10f, 1f, 1f, 10f);
		Add<EnemyController>(enemy, "roamDestination", Part("RoamDestination", enemy).transform, "shootingDuration", 2f, "shootingDistance", 8f, "scanRange", 15f);
		Add<EnemyDeath>(enemy, "deathAudio", deathAudio, "deathVisual", death);
		GameObject turretEnemy = Body("Turret", 1, 6f);
		Gun(turretEnemy, projectiles[ProjectileEffect.Default], 10f, 1f, 2f, 10f);
		turretEnemy.AddComponent<EnemyTarget>();
		Add<EnemyDeath>(turretEnemy, "deathAudio", deathAudio, "deathVisual", death);

		Add<GameManager>(Make("GameManager"), "creaturePrefab", creature, "groupPrefab", group, "bozzoloPrefab", cocoon, "energy", 5, "maxEnergy", 10, "cocoonEnergy", 3);
		GameObject hud = Make("HUD"), icon = Make("PowerupIcon", hud);
		icon.SetActive(false);
		Add<GameHUD>(hud, "energySlider", Make("EnergySlider", hud).AddComponent<Slider>(), "powerUpImage", icon.AddComponent<Image>(), "groups", Make("Groups", hud));
		GameObject powerups = Make("PowerupManager");
		Add<PowerupManager>(powerups, "powerups", new List<Powerup>{
			Add<DamagePowerup>(powerups, "icon", Icon("Damage"), "bonusDamage", 2f),
			Add<FireRatePowerup>(powerups, "icon", Icon("FireRate"), "bonusFireRate", 2f),
			Weapon(powerups, projectiles, ProjectileEffect.Explosive, 12f, 2, 1f, 12f),
			Weapon(powerups, projectiles, ProjectileEffect.Piercing, 20f, 2, 0.5f, 15f),
			Weapon(powerups, projectiles, ProjectileEffect.Ghost, 15f, 2, 0.5f, 18f)});
		Add<EnemySpawner>(Make("EnemySpawner", null, new Vector3(25, 0, 0)), "enemyPrefab", enemy, "count", 3, "startDelay", 2f, "interval", 3f);
		if(turret) Add<EnemySpawner>(Make("TurretSpawner", null, new Vector3(0, 0, 20)), "enemyPrefab", turretEnemy, "count", 1);
	}

	static GameObject Body(string name, int team, float health){
		GameObject body = Engine.Prefab(name);
		Add<Health>(body, "team", team, "maxHealth", health, "collider", Box(body, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1)));
		return body;
	}

	static void Gun(GameObject body, GameObject projectile, float speed, float damage, float interval, float range) =>
		Add<Shooting>(body, "projectilePrefab", projectile, "projectileSpeed", speed, "projectileDamage", damage, "shootingInterval", interval, "travelDistance", range,
			"projectileSpawnTransform", Part("Muzzle", body, new Vector3(0, 1, 0)).transform, "shootingTarget", Part("Aim", body).transform);

	static Powerup Weapon(GameObject owner, Dictionary<ProjectileEffect, GameObject> projectiles, ProjectileEffect effect, float speed, int damage, float interval, float range) =>
		Add<WeaponPowerup>(owner, "icon", Icon(effect + "Weapon"), "projectilePrefab", projectiles[effect], "projectileSpeed", speed, "projectileDamage", damage,
			"shootingInterval", interval, "travelDistance", range, "projectileEffect", effect);

	static BoxCollider Box(GameObject obj, Vector3 center, Vector3 size) => Add<BoxCollider>(obj, "center", center, "size", size);
	static AudioClip Clip(string name) => new AudioClip{name = name};
	static Sprite Icon(string name) => new Sprite{name = name};

	static GameObject Make(string name, GameObject parent = null, Vector3 position = default) => Place(new GameObject(name), parent, position);
	static GameObject Part(string name, GameObject prefab, Vector3 position = default) => Place(Engine.Prefab(name), prefab, position);

	static GameObject Place(GameObject obj, GameObject parent, Vector3 position){
		obj.transform.SetParent(parent?.transform);
		obj.transform.localPosition = position;
		return obj;
	}

	/// <summary>Adds a component with the serialized values a scene file would give it.</summary>
	static T Add<T>(GameObject obj, params object[] fields) where T: Component, new(){
		T component = obj.AddComponent<T>();
		for(int i = 0; i < fields.Length; i += 2)
			typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
		return component;
	}
}
