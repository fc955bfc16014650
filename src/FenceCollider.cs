/*
 * Turns a fence or tree into a physics body that topples when the player's bike hits it hard
 * enough, and returns it to its start state on restore. Start parks the body as kinematic and the
 * collider as a trigger. stateChanged switches between a trigger, a frozen solid obstacle and a
 * loose falling body. OnCollisionEnter starts the fall, and RestoreMe puts the object back.
 * isFalling is the shared flag: it blocks repeat hits and makes stateChanged keep a falling object
 * loose. UpdateQuality picks one of two meshes by detail level.
 */
using UnityEngine;

public class FenceCollider : CObject {

	public UnityEngine.Mesh 		highDetailMesh;
	public UnityEngine.Mesh 		lowDetailMesh;
	private UnityEngine.Rigidbody 	_myBody;
	private BoxCollider				_myColl;
	public bool isHeavy;
	public bool isTree;
	
	[Header("Readonly..")]
	public bool isFalling;
	
	private MeshFilter myFilter;

	public static int staticActivationCounter;
	public static int staticDeactivationCounter;
	public int publicActivationCounter;
	public int publicDeactivationCounter;
	
	//our two pivot points in our relative space:
	public Vector3 zpivotLeft = new Vector3(-2.6f, 0.88f, 0f);
	public Vector3 zpivotRight = new Vector3(2.6f, 0.88f, 0f);
	/// <summary>
	/// The world-space setters convert through this transform into local space, so the stored
	/// pivots stay attached to the object as it moves.
	/// </summary>
	public Vector3 worldPivotLeft {
		get {
			return this.transform.TransformPoint(zpivotLeft);
		}
		set {
			zpivotLeft = this.transform.InverseTransformPoint(value);
		}
	}
	public Vector3 worldPivotRight {
		get {
			return this.transform.TransformPoint(zpivotRight);
		}
		set {
			zpivotRight = this.transform.InverseTransformPoint(value);
		}
	}
	
	public Vector3 localPivotLeft {
		get {
			return zpivotLeft;
		}
		set {
			zpivotLeft = value;
		}
	}
	public Vector3 localPivotRight {
		get {
			return zpivotRight;
		}
		set {
			zpivotRight = value;
		}
	}
	
	public Vector3 worldHandleLeft = Vector3.left;
	public Vector3 worldHandleRight = Vector3.right;
	
	public float sqrVel = 30f;
	
	/// <summary>
	/// Returns t's Rigidbody as soon as it differs from _myBody. When _myBody is set, a transform
	/// with no Rigidbody therefore returns null at once. The walk up through parents continues only
	/// while t's body equals _myBody.
	/// </summary>
	public Rigidbody findRigidParent(Transform t) {
		if (t.GetComponent<Rigidbody>() != _myBody) {
			return t.GetComponent<Rigidbody>();
		} else {
			if (t.parent != null) {
				return findRigidParent(t.parent);
			}
		}
		
		return null;
	}
	
	public override void Start() {
		base.Start();
		{
			// Objects not flagged always-enabled start kinematic, asleep and as a trigger, so
			// nothing collides with them physically until stateChanged makes them solid.
			if (m_alwaysEnabled == false) {
				showMesh(false, false);
				_myBody = GetComponent<Rigidbody>();
				_myColl = GetComponent<BoxCollider>();
				if (_myBody != null) {
					_myBody.isKinematic = true;
				}
				if (_myBody != null) {
					_myBody.Sleep();
				}
				if (_myColl != null) {
					_myColl.isTrigger = true;
				}
			}
		}
	}
	
	public override void UpdateQuality() {
		base.UpdateQuality();
		
		// The swap needs both meshes to be set. Detail level 0 picks the high mesh and any other
		// level the low one, and the assignment is skipped when that mesh is already in place.
		if (highDetailMesh != null && lowDetailMesh != null) {
			if (myFilter == null) {
				myFilter = GetComponent<MeshFilter>();
			}
			Mesh toTarget = Moo_Detect.detailLevel == 0 ? highDetailMesh : lowDetailMesh;
			if (myFilter.sharedMesh != toTarget) {
				myFilter.sharedMesh = toTarget;
			}
		}
	}
	
	/// <summary>
	/// Nothing happens until _thisTransform is set. Clearing isFalling lets the object be knocked
	/// over again after a restore.
	/// </summary>
	public override void RestoreMe() {
		if (_thisTransform != null) {
			_thisTransform.position = _startPos;
			_thisTransform.localEulerAngles = _startRotation;
			if (_myColl != null) {
				_myColl.isTrigger = true;
			}
			if (_myBody != null) {
				_myBody.useGravity = false;
			}
			if (_myBody != null) {
				_myBody.constraints = RigidbodyConstraints.FreezeAll;
			}
			isFalling = false;
		}
	}
	
	/// <summary>
	/// A falling object stays fully loose whatever currVal says.
	/// </summary>
	public override void stateChanged(bool currVal) {
		if (isFalling) {
			if (_myColl != null) {
				_myColl.isTrigger = false;
			}
			if (_myBody != null) {
				_myBody.isKinematic = false;
			}
			if (_myBody != null) {
				_myBody.useGravity = true;
			}
			if (_myBody != null) {
				_myBody.constraints = RigidbodyConstraints.None;
			}
		} else if (currVal) {
			// Active and not falling, the object becomes a solid frozen obstacle. Light fences
			// without a body get one added here, but trees and heavy objects do not.
			if (isTree == false && isHeavy == false && _myBody == null) {
				_myBody = this.gameObject.AddComponent<Rigidbody>();
			}
			if (_myColl != null) {
				_myColl.isTrigger = false;
			}
			if (_myBody != null) {
				_myBody.useGravity = false;
			}
			if (_myBody != null) {
				_myBody.constraints = RigidbodyConstraints.FreezeAll;
			}	
		} else {
			// Inactive, the object loses any motion and goes back to being a frozen trigger.
			if (_myBody != null) {
				_myBody.velocity = Vector3.zero;
			}
			if (_myBody != null) {
				_myBody.angularVelocity = Vector3.zero;
			}
			if (_myColl != null) {
				_myColl.isTrigger = true;
			}
			if (_myBody != null) {
				_myBody.useGravity = false;
			}
			if (_myBody != null) {
				_myBody.constraints = RigidbodyConstraints.FreezeAll;
			}
		}
		
		// Interpolation is on only while the object is active.
		if (_myBody != null) {
			_myBody.interpolation = currVal == false ? RigidbodyInterpolation.None : RigidbodyInterpolation.Interpolate;
		}
	}
	
	/// <summary>
	/// Only a non-AI bike that carries a Rigidbody counts, and its squared relative speed must
	/// exceed sqrVel. With sqrVel 30, a speed of 6 gives 36 and topples the object, while 5 gives
	/// 25 and does not. isFalling limits this to one fall per restore.
	/// </summary>
	public void OnCollisionEnter(Collision c) {
		
		if (enabled == false) {
			return;
		}
		
		if (isFalling == true) {
			return; //blocking multiple collisions..
		}
		
		var mc = Motorcycle_Controller.getMCFromParent(c.gameObject);
		if (mc == null || (mc != null && mc.isAI)) {
			return; //not player..
		}
		
		Rigidbody rb = c.gameObject.GetComponent<Rigidbody>();
		
		if (isFalling == false && rb != null) {
			bool doTest = false;
			if (c == null || (c != null && c.relativeVelocity.sqrMagnitude > sqrVel)) {
				doTest = true;
			}
			
			if (doTest == true) {
				isFalling = true;
				// A body is added on demand, so trees and heavy objects that skipped one in
				// stateChanged can still fall.
				if (_myBody == null) {
					_myBody = this.gameObject.AddComponent<Rigidbody>();
				}
				if (_myColl != null) {
					_myColl.isTrigger = false;
				}
				if (_myBody != null) {
					_myBody.isKinematic = false;
				}
				if (_myBody != null) {
					_myBody.useGravity = true;
				}
				if (_myBody != null) {
					_myBody.constraints = RigidbodyConstraints.None;
				}
				_myBody.interpolation = RigidbodyInterpolation.Interpolate;
				
				//slow the player down on heavy objects..
				if (isHeavy || isTree) {
					if (rb != null && rb.isKinematic == false) {
						rb.velocity *= 0.5f;
					}
				}
			
			}
		}
	}
}
