/*
 * Builds a hanging physics rope for a ship. Start places an anchor point from the ship data.
 * Pressing O builds a chain of jointed pieces below that point. Pressing P after the chain exists
 * moves every joint anchor down once. Each frame the line renderer is redrawn through the chain
 * pieces.
 */
using UnityEngine;
using System.Collections.Generic;

public class Anchor : MonoBehaviour {

	public GameObject AnchorPointPrefab;
	public GameObject AnchorPrefab;
	public GameObject JointPrefab;
	GameObject anchor;

	public int RopePartAmount = 5;
	public float StartRopeSize = 0.5f;
	public float MaxRopeSize = 5f;
	public float AnchorTargetDepth = -20f;
	public float MaxRopeDistance = 5f;

	List<ConfigurableJoint> RopeParts = new List<ConfigurableJoint>();
	List<Transform> RopeTransforms = new List<Transform>();

	public List<float> RopeDistance = new List<float>();
	public List<Vector3> RopePositions = new List<Vector3>();
	LineRenderer lr;

	ShipDataObject shipData;

	bool testbool;
	bool ropeIsCreated;
	bool anchorIsStuck;
	Vector3 anchorStayPostion;

	// Use this for initialization
	void Start () {

		// use to get transform
		shipData = GetComponentInChildren<ShipObject>().ShipData;


		anchor = Instantiate (AnchorPointPrefab, transform);
		anchor.transform.localPosition = shipData.Anchor.Position;
		anchor.transform.localRotation = shipData.Anchor.Rotation;

		lr = anchor.GetComponent<LineRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {

		if(lr.positionCount > 0)
		{
			// Draws the line through the chain pieces in order, so RopeTransforms must hold at
			// least positionCount entries; CreateRope sets both together.
			for(int i = 0; i < lr.positionCount; i++)
			{
				lr.SetPosition (i, RopeTransforms[i].position);
			}
		}
		if(Input.GetKeyDown(KeyCode.O))
		{
			CreateRope ();
		}
		if(Input.GetKeyDown(KeyCode.P) && ropeIsCreated)
		{
			testbool = true;
		}
		if(testbool)
		{
			ExtendRope ();
		}
		if (ropeIsCreated) 
		{
			AnchorDepthCheck ();
		}
	}

	void CreateRope()
	{

		if (ropeIsCreated) return;
		Vector3 centertransorm = anchor.transform.position;
		// Pieces drop straight down from the anchor point, StartRopeSize apart: with 5 parts and
		// 0.5, the offsets are 0, 0.5, 1, 1.5 and 2, and only the last one is the anchor prefab.
		for (int i = 0; i < RopePartAmount; i++)
		{
			GameObject o;
			if (i == (RopePartAmount-1))
			{
				o = Instantiate (AnchorPrefab, new Vector3 (centertransorm.x, centertransorm.y - (i * StartRopeSize), centertransorm.z), Quaternion.identity, anchor.transform);
			}
			else
			{
				o = Instantiate (JointPrefab, new Vector3 (centertransorm.x, centertransorm.y - (i *StartRopeSize), centertransorm.z), Quaternion.identity, anchor.transform);

				if (i == 0) o.GetComponent<Rigidbody> ().isKinematic = true;
			}
				
			// A second call returns early, so the lists hold one chain and positionCount
			// covers all of its RopePartAmount pieces.
			o.layer = 16;
			ConfigurableJoint cj = o.GetComponent<ConfigurableJoint> ();
			RopeParts.Add (cj);
			RopeTransforms.Add (o.transform);

			// The top piece hangs from the anchor point's Rigidbody and each later one joins the
			// piece above, forming a single chain.
			if(i == 0)
			{
				cj.connectedBody = anchor.GetComponent<Rigidbody>();
			}
			else
			{
				cj.connectedBody = RopeParts [i - 1].GetComponent<Rigidbody> ();
			}
		}
		lr.positionCount = RopePartAmount;
		ropeIsCreated = true;

	}

	void AnchorDepthCheck()
	{
	}

	/// <summary>
	/// Records the gap between each pair of neighbouring pieces and stores a piece's position while
	/// its gap is within MaxRopeDistance. Where a gap has reached that limit, the next piece is
	/// moved back to the stored position. The lists grow on the first call.
	/// </summary>
	void CheckRopeSize()
	{
		float dis = MaxRopeDistance;
		for (int i = 0; i < RopePartAmount -1; i ++)
		{
			float a = Vector3.Distance (RopeTransforms [i].position, RopeTransforms[i + 1].position);
			if (RopeDistance.Count > i)
			{
				RopeDistance[i] =  a;


				if (a <= dis)
				{
					RopePositions [i] = RopeTransforms [i].position;
				}
			}
			else
			{
				RopeDistance.Add (a);
				RopePositions.Add (RopeTransforms [i].position);
			}
		}

		for(int i = 0; i < RopeDistance.Count -1; i++)
		{
			if(RopeDistance[i] >= dis )
				{
			RopeTransforms [i + 1].position = RopePositions [i];
				}
		}
	}

	void ExtendRope()
	{
		float Lengh = MaxRopeSize - StartRopeSize;

		for (int j = 0; j < RopePartAmount; j++)
		{
			// Sets each joint's anchor to the point MaxRopeSize below its piece, converted to that
			// piece's local space; clearing testbool afterwards limits this to one pass per P
			// press.
			RopeParts [j].anchor = RopeTransforms[j].InverseTransformPoint (new Vector3 (RopeTransforms[j].position.x, RopeTransforms[j].position.y - MaxRopeSize, RopeTransforms[j].position.z));
		}
		testbool = false;
	}
}
