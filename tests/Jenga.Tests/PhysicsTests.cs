using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The physics/camera rules the game rests on: brick picking by raycast through the camera, a tower that stands still,
// a brick dragged out of its layer, and a brick with nothing under it falling to the ground (the collapse trigger).
[Collection("engine")]
public class PhysicsTests
{
	class Contacts : MonoBehaviour
	{
		public List<string> log = new List<string>();
		public int stay;
		void OnCollisionEnter(Collision c) { log.Add(c.gameObject.name); }
		void OnCollisionStay(Collision c) { stay++; }
	}

	static void Fresh() { EngineRuntime.Reset(Path.Combine(Path.GetTempPath(), "phys-" + Guid.NewGuid().ToString("N"))); }

	static GameObject Box(string name, Vector3 pos, Vector3 size, float yaw = 0, bool body = true)
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		go.transform.rotation = Quaternion.Euler(0, yaw, 0);
		go.AddComponent<BoxCollider>().size = size;
		if (body) go.AddComponent<Rigidbody>().mass = 2;
		return go;
	}

	// 18 layers of 3 bricks (7.5 x 1.5 x 2.5), alternate layers turned 90 degrees, on a ground box.
	static GameObject[,] Tower(out GameObject ground)
	{
		ground = Box("GroundPlane", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), 0, false);
		var bricks = new GameObject[18, 3];
		for (int r = 0; r < 18; r++)
			for (int i = 0; i < 3; i++)
			{
				Vector3 off = r % 2 == 0 ? new Vector3(0, 0, (i - 1) * 2.5f) : new Vector3((i - 1) * 2.5f, 0, 0);
				bricks[r, i] = Box("b" + r + i, off + new Vector3(0, 0.75f + r * 1.5f, 0), new Vector3(7.5f, 1.5f, 2.5f), r % 2 * 90);
			}
		return bricks;
	}

	[Fact]
	public void TowerStandsWhileAnUnsupportedBrickFallsToTheGround()
	{
		Fresh();
		GameObject ground;
		GameObject[,] tower = Tower(out ground);
		Contacts onGround = ground.AddComponent<Contacts>();
		GameObject loose = Box("loose", new Vector3(12, 20, 0), new Vector3(7.5f, 1.5f, 2.5f));
		EngineRuntime.StepFor(10);
		for (int r = 0; r < 18; r++)
			for (int i = 0; i < 3; i++)
				Assert.Equal(0.75f + r * 1.5f, tower[r, i].transform.position.y, 4);
		Assert.True(loose.transform.position == new Vector3(12, 0.75f, 0), "landed at " + loose.transform.position);
		Assert.Contains("loose", onGround.log);
		Assert.DoesNotContain("b10", onGround.log);
		Assert.True(tower[17, 1].rigidbody.IsSleeping());
	}

	[Fact]
	public void SpringDraggedBrickLeavesItsLayerAndItsNeighboursStay()
	{
		Fresh();
		GameObject ground;
		GameObject[,] tower = Tower(out ground);
		Rigidbody brick = tower[4, 1].rigidbody;
		Contacts contacts = brick.gameObject.AddComponent<Contacts>();
		GameObject[] near = { tower[4, 0], tower[4, 2], tower[5, 1], tower[3, 1] };
		Vector3[] start = Array.ConvertAll(near, n => n.transform.position);
		brick.useGravity = false;
		brick.drag = 2;
		var dragger = new GameObject("Rigidbody dragger");
		dragger.AddComponent<Rigidbody>().isKinematic = true;
		SpringJoint joint = dragger.AddComponent<SpringJoint>();
		dragger.transform.position = brick.position + new Vector3(3.75f, 0, 0);	// grabbed at its end face
		joint.anchor = brick.position - dragger.transform.position;
		joint.spring = 7; joint.damper = 2.7f; joint.maxDistance = 0.2f;
		joint.connectedBody = brick;
		EngineRuntime.StepFor(1);
		Assert.True(contacts.stay > 0);
		for (int k = 0; k < 60 && brick.position.x < 9; k++)
		{
			dragger.transform.position += new Vector3(0.25f, 0, 0);
			brick.WakeUp();
			EngineRuntime.Step();
		}
		Assert.True(brick.position.x > 7.5f, "brick out: " + brick.position);
		contacts.stay = 0;
		EngineRuntime.Step();
		Assert.Equal(0, contacts.stay);
		for (int i = 0; i < near.Length; i++)
			Assert.True(near[i].transform.position == start[i], near[i].name + " moved to " + near[i].transform.position);
	}

	[Fact]
	public void RaycastHitsTheNearestBoxOfTheMaskThroughARotatedBox()
	{
		Fresh();
		Box("other layer", new Vector3(0, 0, 3), Vector3.one, 0, false);
		GameObject turned = Box("turned", new Vector3(0, 0, 6), Vector3.one, 45, false);
		GameObject far = Box("far", new Vector3(0, 0, 9), Vector3.one, 0, false);
		turned.layer = far.layer = 8;
		RaycastHit hit;
		Assert.True(Physics.Raycast(new Ray(Vector3.zero, Vector3.forward), out hit, 100, 1 << 8));
		Assert.Equal("turned", hit.collider.name);
		Assert.Equal(6 - Mathf.Sqrt(0.5f), hit.distance, 4);
		Assert.False(Physics.Raycast(Vector3.zero, Vector3.forward, out hit, 5, 1 << 8));
		Assert.True(Physics.Raycast(new Vector3(0, 0, 6), Vector3.forward, out hit, 100, 1 << 8));	// starts inside "turned"
		Assert.Equal("far", hit.collider.name);
	}

	[Fact]
	public void ScreenPointToRayRunsThroughTheWorldPointOnScreen()
	{
		Fresh();
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 10, -12);
		go.transform.rotation = Quaternion.Euler(25, 30, 0);
		go.AddComponent<Camera>().fieldOfView = 45;
		Camera cam = Camera.main;
		Transform t = go.transform;
		Vector3 p = t.position + t.forward * 15 + t.right * 2 + t.up;
		Vector3 s = cam.WorldToScreenPoint(p);
		Assert.InRange(s.x, 161, Screen.width);	// right of and above the centre, 15 units ahead
		Assert.InRange(s.y, 241, Screen.height);
		Assert.Equal(15f, s.z, 3);
		Ray ray = cam.ScreenPointToRay(s);
		Assert.True(Vector3.Distance(ray.GetPoint(Vector3.Distance(ray.origin, p)), p) < 1e-3f);
	}
}
