/*
 * Central game state: it owns the creature groups, the selected index, energy, and the creature
 * and enemy counts other scripts adjust. Groups form a chain. The selected group's center follows
 * the player, other centers follow the selected center, and each creature follows its own group
 * center. Tab cycles the selection. Space spends cocoonEnergy to turn the selected group's first
 * minion into a cocoon.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager: MonoBehaviour{
	private static GameManager instance; 
	/// <summary>
	/// Static so energy survives scene loads. LoadNextLevel stores it, and the next Awake keeps the
	/// larger of it and the scene's own energy.
	/// </summary>
	public static int energySave = 0;
	public List<Group> groups;
	public int selectedGroupIndex;
	public GameObject creaturePrefab;
	public GameObject groupPrefab;
	public GameObject bozzoloPrefab;
	public int startingCreatures = 3;
	public float followDistance = 4f;

	public int energy;
	public int maxEnergy;
	public int cocoonEnergy;

	private Transform playerCenter;
	public int maxGroups = 9;
	public int creatureCount;
	public int enemyCount;
	private const float spawnRadius = 6f;

	private void Awake(){
		// instance must be set before spawning, because each new creature's CreatureDeath Awake
		// calls Get to count itself.
		Init();
		instance = this;
		SpawnCreatures(startingCreatures, playerCenter, creaturePrefab);
		SelectGroup();

		energy = Mathf.Max(energy, energySave);
	}

	public static GameManager Get(){
		return instance;
	}

	private void Init(){
		playerCenter = GameObject.FindWithTag("Player").transform;
	}

	public void Update(){
		if(Input.GetKeyDown(KeyCode.Tab)){
			// Wraps around: with 3 groups, index 2 goes back to 0.
			selectedGroupIndex = (1+selectedGroupIndex)%groups.Count;
			SelectGroup();
		}
		// Needs enough energy and at least one minion in the selected group. Energy is deducted
		// after the cocoon is placed.
		if(Input.GetKeyDown(KeyCode.Space) && energy >= cocoonEnergy && groups[selectedGroupIndex].minions.Count > 0){
			SpawnCocoon();
			energy -= cocoonEnergy;
		}
	}

	public void SpawnCocoon(){
		Group selectedGroup = groups[selectedGroupIndex];
		GameObject selectedMinion = selectedGroup.minions[0];
		GameObject cocoon = Instantiate(bozzoloPrefab, selectedMinion.transform.position, Quaternion.identity);
		cocoon.GetComponent<Cocoon>().Set(selectedGroup.powerups);

		// The only minion of the only group is kept, so the last creature is not consumed. In
		// every other case the minion is destroyed and uncounted.
		if(groups.Count!=1 || groups[selectedGroupIndex].minions.Count!=1){
			groups[selectedGroupIndex].minions.RemoveAt(0);
			Destroy(selectedMinion);
			creatureCount--;
		}

		// Example: with 2 groups and index 1 emptied, RemoveAt leaves one group and 1 % 1 = 0
		// selects it.
		if(groups[selectedGroupIndex].minions.Count==0){
			groups.RemoveAt(selectedGroupIndex);
			selectedGroupIndex %= groups.Count;
			SelectGroup();
		}
	}

	public void RemoveCreature(GameObject creature){
		foreach(Group group in groups){
			group.minions.Remove(creature);
		}
		// A group left empty is removed as in SpawnCocoon; the last group stays for a pending cocoon.
		int emptyIndex = groups.FindIndex(group => group.minions.Count == 0);
		if(emptyIndex >= 0 && groups.Count > 1){
			groups.RemoveAt(emptyIndex);
			// Removing a group before the selected one shifts the selection down, so the index
			// follows it. The modulo wraps the index if the selected last group was removed.
			if(emptyIndex < selectedGroupIndex){
				selectedGroupIndex--;
			}
			selectedGroupIndex %= groups.Count;
			SelectGroup();
		}
	}

	/// <summary>
	/// Creates a new group whose center starts at generator. It places count creatures evenly
	/// around that center and applies each given powerup to every creature. The powerups are not
	/// copied into the new group's own list.
	/// </summary>
	public void SpawnCreatures(int count, Transform generator, GameObject creaturePrefab, List<Powerup> powerups=null){
		Group group = new Group(Instantiate(groupPrefab, generator.position, Quaternion.identity).transform);
		groups.Add(group);
		// Read after the Add, so on a first spawn into an empty list the new group follows its own
		// center until SelectGroup runs.
		group.groupCenter.GetComponent<FollowingMovement>().groupCenter = groups[selectedGroupIndex].groupCenter;
		group.groupCenter.GetComponent<FollowingMovement>().followDistance = followDistance;
		for(int i=0; i<count; i++){
			// Angles step by 2π/count: for count 4, creatures sit at 0°, 90°, 180° and 270°, 6
			// units from the generator.
			Vector3 offset = generator.transform.position + spawnRadius * new Vector3(Mathf.Cos(2 * Mathf.PI / count * i) , 0, Mathf.Sin(2 * Mathf.PI / count * i));
			GameObject creature  = Instantiate(creaturePrefab, offset, Quaternion.identity);
			if(powerups != null){
				foreach(Powerup powerup in powerups){
					powerup.Apply(creature);
				}
			}
			group.minions.Add(creature);
			creature.GetComponent<FollowingMovement>().groupCenter = group.groupCenter;
		}
	}

	private void SelectGroup(){
		// The selected center follows the player at distance 0 and lights each minion's
		// HaloEffect. Other centers follow it at followDistance with halos off. Destroyed minions
		// compare equal to null and are skipped.
		Group selectedGroup = groups[selectedGroupIndex];
		foreach(Group group in groups){
			if(group == selectedGroup){
				group.groupCenter.GetComponent<FollowingMovement>().groupCenter = playerCenter;
				group.groupCenter.GetComponent<FollowingMovement>().followDistance = 0;
				foreach(GameObject elem in group.minions){
					if(elem != null){
						elem.transform.Find("HaloEffect").gameObject.SetActive(true);
					}
				}
			}else{
				group.groupCenter.GetComponent<FollowingMovement>().groupCenter = selectedGroup.groupCenter;
				group.groupCenter.GetComponent<FollowingMovement>().followDistance = followDistance;
				foreach(GameObject elem in group.minions){
					if(elem != null){
						elem.transform.Find("HaloEffect").gameObject.SetActive(false);
					}
				}
			}
		}
	}

	public void LoadNextLevel(){
		// Saved before the scene changes so the next GameManager Awake can restore it.
		energySave = energy;
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}
}
