using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class DebugTmp
{
	readonly ITestOutputHelper o;
	public DebugTmp(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Jail()
	{
		PlayerLoop.ResetWorld(); Scenes.RegisterAll(); Application.LoadLevel("MapScene"); PlayerLoop.Step();
		var c = new Commands(TextWriter.Null);
		c.Execute("wait 4");
		var car = CarLoader.playerGameObject;
		car.transform.position = GameObject.Find("JailPortal").transform.position; car.transform.eulerAngles = new Vector3(0,270,0);
		c.Execute("wait 1.5"); c.Execute("tap JailContinueButton"); c.Execute("wait 2");
		o.WriteLine("cam " + Camera.main.transform.position + " fwd " + Camera.main.transform.forward + " car " + car.transform.position);
		foreach (var cv in UnityEngine.Object.FindObjectsOfType<Convict>())
		{
			var sp = Camera.main.WorldToScreenPoint(cv.transform.position + Vector3.up);
			RaycastHit h; bool hit = Physics.Raycast(Camera.main.ScreenPointToRay(sp), out h);
			o.WriteLine(cv.transform.position + " screen " + sp + " hit " + (hit ? h.collider.name + h.collider.GetInstanceID() + " vs " + cv.GetComponent<Collider>().GetInstanceID() : "none"));
			Input.SetMousePosition(sp); Input.SetMouseButton(0, true); PlayerLoop.Step();
			o.WriteLine("captured " + cv.isCaptured + " down " + Input.GetMouseButtonDown(0) + " mouse " + Input.mousePosition);
			Input.SetMouseButton(0, false); PlayerLoop.Step();
		}
	}
}
