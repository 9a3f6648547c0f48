using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("engine")]
public class G5ScratchTests
{
	ITestOutputHelper o;
	public G5ScratchTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void ApproxKeepsTowerStanding()
	{
		var m = typeof(TowerSetUpTests).GetMethod("Scene", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		object[] args = { null };
		TowerSetUp t = (TowerSetUp)m.Invoke(null, args);
		Approx approx = t.GetComponent<Approx>();
		var start = new Vector3[54];
		for (int i = 0; i < 54; i++) start[i] = t.newBricks[i].obj.transform.position;
		approx.SuperApprox_RevertAll();
		approx.SuperApprox_Layers(0, t.height - 2, 5);
		t.DeApproximateLayer(t.height - 1);
		int approxed = 0; for (int i = 0; i < 18; i++) if (t.layers[i].usingApprox) approxed++;
		o.WriteLine("approxed layers " + approxed + " super " + t.layers[0].superApprox + " top " + t.layers[0].superTop);
		for (int f = 0; f < 300; f++) { EngineRuntime.Step(); t.sUpdate(); }
		float moved = 0; int wi = -1;
		for (int i = 0; i < 54; i++) { float d = (t.newBricks[i].obj.transform.position - start[i]).magnitude; if (d > moved) { moved = d; wi = i; } }
		o.WriteLine("moved " + moved + " brick " + wi + " unstable " + t.isUnstable);
		// revert for selection of brick in row 5
		approx.SuperApprox_RevertAll();
		t.DeApproximateLayer(5); t.DeApproximateLayer(6); t.DeApproximateLayer(4);
		approx.SuperApprox_LayersForce(8, t.height - 1, 10);
		approx.SuperApprox_LayersForce(0, 2, t.height - 1);
		for (int f = 0; f < 300; f++) { EngineRuntime.Step(); t.sUpdate(); }
		moved = 0;
		for (int i = 0; i < 54; i++) { float d = (t.newBricks[i].obj.transform.position - start[i]).magnitude; if (d > moved) { moved = d; wi = i; } }
		o.WriteLine("moved2 " + moved + " brick " + wi + " unstable " + t.isUnstable);
		// full revert
		approx.SuperApprox_RevertAll();
		approx.Approx_RevertAll();
		for (int j = 0; t.layers[j].brickCount > 0; j++) t.DeApproximateLayer(j);
		for (int f = 0; f < 300; f++) { EngineRuntime.Step(); t.sUpdate(); }
		moved = 0;
		for (int i = 0; i < 54; i++) { float d = (t.newBricks[i].obj.transform.position - start[i]).magnitude; if (d > moved) { moved = d; wi = i; } }
		int kin = 0; for (int i = 0; i < 54; i++) if (t.newBricks[i].obj.rigidbody.isKinematic || t.newBricks[i].obj.transform.parent != null) kin++;
		o.WriteLine("moved3 " + moved + " brick " + wi + " kinematic/parented " + kin);
		foreach (var e in EngineRuntime.Errors) o.WriteLine(e.ToString());
	}
}
