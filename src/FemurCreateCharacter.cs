/*
 * Builds a jointed ragdoll from a fixed child hierarchy when this component first wakes, in play
 * mode or in the editor. Awake looks up each body part by path into the part dictionary and swaps
 * in a new sphere for the ball. It then gives each main part a hidden kinematic rigidbody and
 * collider through SetupPart. Next it calls one builder per part, which adds a ConfigurableJoint
 * to a parent's body, sets angle limits, reparents the part and assigns its layer and tag. The
 * builders need SetupPart's bodies to exist first, and share four limit fields that each one
 * overwrites before use.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FemurCreateCharacter : MonoBehaviour {
	private bool runOnce;
	
	private void Awake()
	{
		// Each path must resolve under this object; Find returns null for a missing one, and the
		// print loop below then fails on that entry's name.
		part["head"] = transform.Find("hips/chest/head");
		part["eyes"] = transform.Find("hips/chest/head/eyes");
		part["chest"] = transform.Find("hips/chest");
		part["stomach"] = transform.Find("hips/chest/stomach");
		part["hips"] = transform.Find("hips");
		part["groin"] = transform.Find("hips/groin");
		part["ball"] = transform.Find("hips/ball");
		part["leftArm"] = transform.Find("hips/chest/leftArm");
		part["leftForarm"] = transform.Find("hips/chest/leftArm/leftForarm");
		part["leftHand"] = transform.Find("hips/chest/leftArm/leftForarm/leftHand");
		part["leftFingers"] = transform.Find("hips/chest/leftArm/leftForarm/leftHand/leftFingers");
		part["leftThigh"] = transform.Find("hips/leftThigh");
		part["leftLeg"] = transform.Find("hips/leftThigh/leftLeg");
		part["rightArm"] = transform.Find("hips/chest/rightArm");
		part["rightForarm"] = transform.Find("hips/chest/rightArm/rightForarm");
		part["rightHand"] = transform.Find("hips/chest/rightArm/rightForarm/rightHand");
		part["rightFingers"] = transform.Find("hips/chest/rightArm/rightForarm/rightHand/rightFingers");
		part["rightThigh"] = transform.Find("hips/rightThigh");
		part["rightLeg"] = transform.Find("hips/rightThigh/rightLeg");
		// Overwrites the entry found at hips/ball with a newly created sphere, so SetupPart and
		// Ball work on the sphere rather than that child.
		part["ball"] = GameObject.CreatePrimitive (PrimitiveType.Sphere).transform;
		// SetupPart checks this exact name to give the part a SphereCollider instead of a convex
		// MeshCollider.
		part["ball"].name = "ball";
		foreach(KeyValuePair<string, Transform> item in part)
		{
			print (item.Value.name);
		}
		
		// Must run before the joint builders, since each joint takes its connectedBody from a
		// part's rigidbody, which exists only after SetupPart; eyes and fingers are skipped and so
		// get no body, collider or hidden renderer.
		SetupPart(part["head"]);
		SetupPart(part["chest"]);
		SetupPart(part["stomach"]);
		SetupPart(part["hips"]);
		SetupPart(part["groin"]);
		SetupPart(part["ball"]);
		SetupPart(part["leftArm"]);
		SetupPart(part["leftForarm"]);
		SetupPart(part["leftHand"]);
		SetupPart(part["leftThigh"]);
		SetupPart(part["leftLeg"]);
		SetupPart(part["rightArm"]);
		SetupPart(part["rightForarm"]);
		SetupPart(part["rightHand"]);
		SetupPart(part["rightThigh"]);
		SetupPart(part["rightLeg"]);
		
		// Order matters beyond bodies: Ball runs last and sets no limits, so it keeps whatever the
		// right Leg call left in the shared limit fields.
		Head();
		Eyes();
		
		Chest();
		Stomach();
		
		Hips();
		Groin();
		
		Arm(part["leftArm"]);
		Arm(part["rightArm"]);
		
		Forarm(part["leftForarm"]);
		Forarm(part["rightForarm"]);
		
		Hand(part["leftHand"]);
		Hand(part["rightHand"]);
		
		Fingers(part["leftFingers"]);
		Fingers(part["rightFingers"]);
		
		Thigh(part["leftThigh"]);
		Thigh(part["rightThigh"]);
		
		Leg(part["leftLeg"]);
		Leg(part["rightLeg"]);
		
		Ball ();
		
		
		// Added only once the whole body is built, just before this component removes itself.
		gameObject.AddComponent<CharacterIdentity>();
		gameObject.AddComponent<CharacterHealth>();
		gameObject.AddComponent<CharacterPhysics>();
		
		// Removes only this component; the parts, joints and added components stay, and the build
		// never repeats for this object. The editor allows no Destroy, so there it goes at once.
		if(Application.isPlaying)
			Destroy (this);
		else
			DestroyImmediate (this);
	}

	
	/// <summary>
	/// Keyed by the part names used throughout this class; the indexer throws KeyNotFoundException
	/// for a key spelled differently from the one set in Awake.
	/// </summary>
	public Dictionary<string, Transform> part = new Dictionary<string, Transform>();
	
	/// <summary>
	/// Applied alike to every part by SetupPart, so all bodies share one mass, drag and angular
	/// drag.
	/// </summary>
	private float defaultMass = 0.5f;
	private float defaultDrag = 0.5f;
	private float defaultAngularDrag = 0.5f;
	
	public bool create = true;
	
	/// <summary>
	/// Scratch limits shared by all joint builders: each one overwrites the values it needs just
	/// before assigning them to its joint.
	/// </summary>
	private SoftJointLimit lowAngularXLimit = new SoftJointLimit();
	private SoftJointLimit highAngularXLimit = new SoftJointLimit();
	private SoftJointLimit angularYLimit = new SoftJointLimit();
	private SoftJointLimit angularZLimit = new SoftJointLimit();
	
	/// <summary>
	/// Needs a Renderer on the part. The Rigidbody starts kinematic, so physics leaves the part
	/// where it is until isKinematic is turned off.
	/// </summary>
	private void SetupPart(Transform part)
	{
		part.renderer.enabled = false;
		
		var rigidbody = part.gameObject.AddComponent<Rigidbody>();
		
		rigidbody.mass = defaultMass;
		rigidbody.drag = defaultDrag;
		rigidbody.angularDrag = defaultAngularDrag;
		rigidbody.isKinematic = true;
		
		if(part.name == "ball")
		{
			part.gameObject.AddComponent<SphereCollider>();
		}
		else
		{
			var collider = part.gameObject.AddComponent<MeshCollider>();
			collider.convex = true;
		}
	}
	
	private void Head()
	{
		ConfigurableJoint joint = part["head"].gameObject.AddComponent<ConfigurableJoint>();
		
		joint.connectedBody = part["chest"].rigidbody;
		
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		
		joint.angularXMotion = ConfigurableJointMotion.Limited;
		joint.angularYMotion = ConfigurableJointMotion.Limited;
		joint.angularZMotion = ConfigurableJointMotion.Locked;
		
		// The head nods between -5 and 5 degrees on X, turns up to 45 either way on Y, and cannot
		// roll.
		lowAngularXLimit.limit = -5;
		highAngularXLimit.limit = 5;
		angularYLimit.limit = 45;
		angularZLimit.limit = 0;
		
		joint.lowAngularXLimit = lowAngularXLimit;
		joint.highAngularXLimit = highAngularXLimit;
		joint.angularYLimit = angularYLimit;
		joint.angularZLimit = angularZLimit;
		
		
		part["head"].parent = part["chest"];
		part["head"].gameObject.layer = 6;
		part["head"].tag = "Body Part (Weak Point)";
	}
	
	private void Eyes()
	{
		part["eyes"].parent = part["head"];
		part["eyes"].gameObject.layer = 6;
	}
	
	private void Chest()
	{
		ConfigurableJoint joint = part["chest"].gameObject.AddComponent<ConfigurableJoint>();
		
		joint.connectedBody = part["hips"].rigidbody;
		
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		
		joint.angularXMotion = ConfigurableJointMotion.Limited;
		joint.angularYMotion = ConfigurableJointMotion.Limited;
		joint.angularZMotion = ConfigurableJointMotion.Limited;
		
		// The chest bends from -90 to 45 on X and up to 20 degrees either way on Y and Z relative
		// to the hips.
		lowAngularXLimit.limit = -90;
		highAngularXLimit.limit = 45;
		angularYLimit.limit = 20;
		angularZLimit.limit = 20;
		
		joint.lowAngularXLimit = lowAngularXLimit;
		joint.highAngularXLimit = highAngularXLimit;
		joint.angularYLimit = angularYLimit;
		joint.angularZLimit = angularZLimit;
		
		
		part["chest"].parent = part["hips"];
		part["chest"].gameObject.layer = 6;
		part["chest"].tag = "Body Part";
	}
	
	private void Stomach()
	{
		ConfigurableJoint joint = part["stomach"].gameObject.AddComponent<ConfigurableJoint>();
		
		joint.connectedBody = part["chest"].rigidbody;
		
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		
		// All six axes are locked, so the stomach moves rigidly with the chest and needs no
		// limits.
		joint.angularXMotion = ConfigurableJointMotion.Locked;
		joint.angularYMotion = ConfigurableJointMotion.Locked;
		joint.angularZMotion = ConfigurableJointMotion.Locked;
		
		part["stomach"].parent = part["chest"];
		part["stomach"].gameObject.layer = 6;
		part["stomach"].tag = "Body Part (Weak Point)";
	}
	
	private void Hips()
	{
		// Hips gets no joint: it is the body the chest, groin and thighs connect to.
		part["hips"].tag = "Target";
		part["hips"].gameObject.layer = 6;
	}
	
	private void Groin()
	{
		ConfigurableJoint joint = part["groin"].gameObject.AddComponent<ConfigurableJoint>();
		
		joint.connectedBody = part["hips"].rigidbody;
		
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		
		// Same full lock as the stomach, holding the groin fixed to the hips.
		joint.angularXMotion = ConfigurableJointMotion.Locked;
		joint.angularYMotion = ConfigurableJointMotion.Locked;
		joint.angularZMotion = ConfigurableJointMotion.Locked;
		
		part["groin"].parent = part["hips"];
		part["groin"].gameObject.layer = 6;
		part["groin"].tag = "Body Part (Weak Point)";
	}
	
	private void Arm (Transform arm)
	{
		ConfigurableJoint joint = arm.gameObject.AddComponent<ConfigurableJoint>();
		
		joint.connectedBody = part["chest"].rigidbody;
		
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		
		joint.angularXMotion = ConfigurableJointMotion.Limited;
		// Y is locked, so the 90 written to angularYLimit has no effect on the arm; only X (-45 to
		// 45) and Z (up to 90 either way) move.
		joint.angularYMotion = ConfigurableJointMotion.Locked;
		joint.angularZMotion = ConfigurableJointMotion.Limited;
		
		lowAngularXLimit.limit = -45;
		highAngularXLimit.limit = 45;
		angularYLimit.limit = 90;
		angularZLimit.limit = 90;
		
		joint.lowAngularXLimit = lowAngularXLimit;
		joint.highAngularXLimit = highAngularXLimit;
		joint.angularYLimit = angularYLimit;
		joint.angularZLimit = angularZLimit;
		
		arm.parent = part["chest"];
		arm.gameObject.layer = 6;
		arm.tag = "Body Part";
	}
	
	private void Forarm(Transform forarm)
	{
		Transform arm;
		
		// Any name other than leftForarm picks the right arm; for example rightForarm connects to
		// and is parented under rightArm. Hand and Leg choose their parents the same way.
		if(forarm.name == "leftForarm")
			arm = part["leftArm"];
		else
			arm = part["rightArm"];
		
		ConfigurableJoint joint = forarm.gameObject.AddComponent<ConfigurableJoint>();
		
		joint.connectedBody = arm.rigidbody;
		
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		
		joint.angularXMotion = ConfigurableJointMotion.Limited;
		joint.angularYMotion = ConfigurableJointMotion.Locked;
		joint.angularZMotion = ConfigurableJointMotion.Locked;
		
		// The elbow bends one way only, from 0 to 120 degrees on X.
		lowAngularXLimit.limit = 0;
		highAngularXLimit.limit = 120;
		angularYLimit.limit = 0;
		angularZLimit.limit = 0;
		
		joint.lowAngularXLimit = lowAngularXLimit;
		joint.highAngularXLimit = highAngularXLimit;
		joint.angularYLimit = angularYLimit;
		joint.angularZLimit = angularZLimit;
		
		forarm.parent = arm;
		forarm.gameObject.layer = 6;
		forarm.tag = "Body Part";
	}
	
	private void Hand(Transform hand)
	{
		Transform arm;
		
		if(hand.name == "leftHand")
			arm = part["leftForarm"];
		else
			arm = part["rightForarm"];


		ConfigurableJoint joint = hand.gameObject.AddComponent<ConfigurableJoint>();
		
		joint.connectedBody = arm.rigidbody;
		
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		
		joint.angularXMotion = ConfigurableJointMotion.Limited;
		joint.angularYMotion = ConfigurableJointMotion.Limited;
		joint.angularZMotion = ConfigurableJointMotion.Limited;
		
		// The wrist moves -5 to 5 on X and up to 20 either way on Y and Z.
		lowAngularXLimit.limit = -5;
		highAngularXLimit.limit = 5;
		angularYLimit.limit = 20;
		angularZLimit.limit = 20;
		
		joint.lowAngularXLimit = lowAngularXLimit;
		joint.highAngularXLimit = highAngularXLimit;
		joint.angularYLimit = angularYLimit;
		joint.angularZLimit = angularZLimit;
		
		
		hand.parent = arm;
		hand.gameObject.layer = 6;
		hand.tag = "Body Part";
	}
	
	/// <summary>
	/// Fingers get no body, joint or tag; they only follow the hand through the transform
	/// hierarchy.
	/// </summary>
	private void Fingers(Transform fingers)
	{
		Transform hand;
		
		if(fingers.name == "leftFingers")
			hand = part["leftHand"];
		else
			hand = part["rightHand"];
		
		fingers.parent = hand;
		fingers.gameObject.layer = 6;
	}
	
	private void Thigh(Transform thigh)
	{
		ConfigurableJoint joint = thigh.gameObject.AddComponent<ConfigurableJoint>();
		
		joint.connectedBody = part["hips"].rigidbody;
		
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		
		joint.angularXMotion = ConfigurableJointMotion.Limited;
		joint.angularYMotion = ConfigurableJointMotion.Locked;
		joint.angularZMotion = ConfigurableJointMotion.Locked;
		
		// The hip swings -90 to 90 on X, with Y and Z locked.
		lowAngularXLimit.limit = -90;
		highAngularXLimit.limit = 90;
		angularYLimit.limit = 0;
		angularZLimit.limit = 0;
		
		joint.lowAngularXLimit = lowAngularXLimit;
		joint.highAngularXLimit = highAngularXLimit;
		joint.angularYLimit = angularYLimit;
		joint.angularZLimit = angularZLimit;
		
		
		thigh.parent = part["hips"];
		thigh.gameObject.layer = 6;
		thigh.tag = "Body Part";
	}
	
	private void Leg(Transform leg)
	{
		Transform thigh;
		
		if(leg.name == "leftLeg")
			thigh = part["leftThigh"];
		else
			thigh = part["rightThigh"];
		
		ConfigurableJoint joint = leg.gameObject.AddComponent<ConfigurableJoint>();
		joint.connectedBody = thigh.rigidbody;
		
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		
		joint.angularXMotion = ConfigurableJointMotion.Limited;
		joint.angularYMotion = ConfigurableJointMotion.Locked;
		joint.angularZMotion = ConfigurableJointMotion.Locked;
		
		// The knee bends one way only: -90 to 0 on X.
		lowAngularXLimit.limit = -90;
		highAngularXLimit.limit = 0;
		angularYLimit.limit = 0;
		angularZLimit.limit = 0;
		
		joint.lowAngularXLimit = lowAngularXLimit;
		joint.highAngularXLimit = highAngularXLimit;
		joint.angularYLimit = angularYLimit;
		joint.angularZLimit = angularZLimit;
		
		
		leg.parent = thigh;
		leg.gameObject.layer = 6;
		leg.tag = "Body Part";
	}
	
	/// <summary>
	/// Ball sets no limits of its own, so it assigns the values left by the last builder, the right
	/// Leg: -90, 0, 0 and 0; with all angular axes Free, Unity ignores them.
	/// </summary>
	private void Ball()
	{
		// The position below is set relative to the character's root; the later reparent to hips
		// keeps that placement.
		part["ball"].parent = transform.root;
		
		part["ball"].transform.localPosition = new Vector3(0, 0.28f, 0);
		part["ball"].transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
			
		ConfigurableJoint joint = part["ball"].gameObject.AddComponent<ConfigurableJoint>();
		joint.connectedBody = part["chest"].rigidbody;
		
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		
		// Linear axes are locked and angular ones free, so the sphere holds its place relative to
		// the chest but spins freely.
		joint.angularXMotion = ConfigurableJointMotion.Free;
		joint.angularYMotion = ConfigurableJointMotion.Free;
		joint.angularZMotion = ConfigurableJointMotion.Free;
		
		joint.lowAngularXLimit = lowAngularXLimit;
		joint.highAngularXLimit = highAngularXLimit;
		joint.angularYLimit = angularYLimit;
		joint.angularZLimit = angularZLimit;
		
		part["ball"].parent = part["hips"];
		// Unlike the body parts on layer 6, the ball goes on layer 5 and is tagged Ignore.
		part["ball"].gameObject.layer = 5;
		part["ball"].tag = "Ignore";	
	}
}
