/*
 * Moves the player on the XZ plane from the Horizontal and Vertical axes. Normalizing keeps
 * diagonal speed at movementSpeed instead of about 1.41 times it.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerMovement: MonoBehaviour{
	[SerializeField]
	private float movementSpeed;
	public float MovementSpeed{get{return movementSpeed;}}

	private void Update(){
		float horizontal = Input.GetAxis("Horizontal");
		float vertical = Input.GetAxis("Vertical");

		Vector3 direction = new Vector3(horizontal, 0, vertical);

		transform.position += direction.normalized * movementSpeed * Time.deltaTime;
	}
}
