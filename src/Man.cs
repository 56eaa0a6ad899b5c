/*
 * Moves a person sprite back and forth along a waypoint route and runs its life timer according to
 * its type. Update counts ttl down and, once setup has run, moves toward a slightly randomized
 * waypoint. It reports through manEndPath at the route end and through manDestroy on expiry.
 * Virus-type people never expire; they alternate between hidden and shown, jumping to a random
 * route point each time they reappear. OnEnable clears all three callbacks, so the owner must
 * assign them again after each enable.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;

public class Man : MonoBehaviour {
	private float moveSpeed = 0.5f;
	private float radius = 0.17f;
	public ManDestroy manDestroy;
	public ManDestroy manEndPath;
	public ManEndAnimation manEndAnimation;
	private Vector3 currentEndPos;
	protected float ttl;
	public List<List<GameObject>> marshrutes;
	public List<GameObject> currentMarshrute;
	public int indexPath;
	public int addNumber;
	private bool isSetuped;
	public bool isPaused;
	private TypeMan type;
	private CircleCollider2D currentCollider;

	public bool isActiveVirus {
		get {
			return gameObject.GetComponent<SpriteRenderer>().enabled;
		}
	}
	public TypeMan Type {
		get {
			return type;
		}
		set {
			type = value;
			reloadTTl ();
			GetComponent<Animator>().enabled = true;
			if (currentCollider == null) {
				currentCollider = GetComponent<CircleCollider2D>();
			}
			// Every type first gets radius 0.2; processing and healing types then widen it to 1.6,
			// and healing replaces the random ttl with 8 seconds.
			currentCollider.radius = 0.2f;
            if (type == TypeMan.processingInfecting) {
				GetComponent<Animator>().SetBool("isProcessing", true);
				currentCollider.radius = 1.6f;
            } else if (type == TypeMan.none) {
				GetComponent<Animator>().enabled = false;
			} else if (type == TypeMan.healthing) {
				GetComponent<Animator>().SetBool("isHealthing", true);
				currentCollider.radius = 1.6f;
				ttl = 8;
			}


			if (type == TypeMan.virus) {
				GetComponent<SpriteRenderer>().color = Colors.ManOrangeVirus;
				GetComponent<Animator>().enabled = false;
			} else if (type == TypeMan.healthing) {
				GetComponent<SpriteRenderer>().color = Colors.ManRedHealth;
			} else {
				GetComponent<SpriteRenderer>().color = Colors.ManBlueInfected;
			}

		}
	}

	// Use this for initialization
	void Start () {
		ttl = Random.Range(8f, 10f);
		currentCollider = GetComponent<CircleCollider2D>();
	}

	void OnEnable() {
		manEndPath = null;
		manDestroy = null;
		manEndAnimation = null;
	}

	public virtual void setup (float manualTtl = -1) {
		isSetuped = true;
		updateEndedCoordinates ();
		if (manualTtl > 0) {
			ttl = manualTtl;
		}
	}

	protected virtual void updateEndedCoordinates () {
		// Reverses direction at either end: with 3 waypoints, indexPath 2 and addNumber 1 give
		// addNumber -1, and the next target is waypoint 1.
		if (indexPath == 0 && addNumber == -1) {
			addNumber = 1;
		}
		if (indexPath == currentMarshrute.Count - 1 && addNumber == 1) {
			addNumber = -1;
		}
		indexPath += addNumber;
		// Each target is offset by up to 0.17 on both axes, so repeated trips follow slightly
		// different paths.
		currentEndPos = currentMarshrute[indexPath].transform.position + new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0);
	}

	private void reloadTTl () {
		if (type != TypeMan.virus) {
			ttl = Random.Range (4f, 6f);
			return;
		}

		// isActiveVirus reads the SpriteRenderer, so the sprite's visibility is the state this
		// toggle flips.
		if (isActiveVirus) {
			ttl = Level.CurrentLevel.timeInactiveVirusPhone;
			gameObject.GetComponent<SpriteRenderer>().enabled = false;
		} else {
			ttl = Level.CurrentLevel.timeActiveVirusPhone;
			int index = Random.Range(0, marshrutes.Count);
			currentMarshrute = marshrutes[index];
			addNumber = Random.Range(0, 2) == 0 ? 1 : -1;
			indexPath = Random.Range(0, currentMarshrute.Count);
			transform.position = currentMarshrute[indexPath].transform.position;
			updateEndedCoordinates();
			gameObject.GetComponent<SpriteRenderer>().enabled = true;
		}
		
	}

	void Update () {
		if (isPaused || gameObject.activeInHierarchy == false) {
			return;
		}
		ttl  -= Time.deltaTime;
		if (ttl <= 0) {
			if (type == TypeMan.virus) {
				reloadTTl ();
			} else {
				manDestroy(this);
			}
		}
		if (!isSetuped) {
			return;
		}
		transform.position = Vector3.MoveTowards(transform.position, currentEndPos, moveSpeed * Time.deltaTime);
		// Exact equality works because MoveTowards returns the target itself once it is within one
		// step.
		if (transform.position == currentEndPos) {
			if (indexPath == currentMarshrute.Count - 1) {
				
				// Only manEndPath is optional; manDestroy must be assigned before a non-virus ttl
				// runs out.
				if (manEndPath != null) {
					manEndPath(this);
				}
			}
			updateEndedCoordinates();
		}
	}

	public void bluetoothInfecting () {
		GetComponent<Animator>().SetBool("isBluetooth", true);
	}

	public void networkInfecting () {
		GetComponent<Animator>().SetBool("isNetwork", true);
	}

	void endHealthingAnimation () {
		manDestroy(this);
	}

	void endAnimation() {
		manEndAnimation(this);
	}
}

public enum TypeMan { none, virus, infected, processingInfecting, autoInfecting, healthing }
public delegate void ManDestroy(Man man);
public delegate void ManEndAnimation(Man man);
