/*
 * A trigger mine: any non-trigger collider entering it pushes and damages a parent ScudHealth if
 * found, then spawns a pooled explosion and removes the mine.
 */
using UnityEngine;

public class Mine : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}


	void OnTriggerEnter(Collider other)
	{
		if (other.isTrigger) return;
		ScudHealth health = other.gameObject.GetComponentInParent<ScudHealth>();
		if(health){
			other.attachedRigidbody.AddExplosionForce(200,transform.position,100,5,ForceMode.Acceleration);
			health.Damage(50);
		}
		BombPool.instance.DropBomb(transform.position,transform.rotation);
		Destroy(this.gameObject);
	}
}
