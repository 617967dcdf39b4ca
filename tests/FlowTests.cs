/*
 * End-to-end checks of game flows across scenes. They cover the car loader rebuilding the saved
 * vehicle and colour from registered prefabs and saved preferences, a refused store purchase, and
 * scene transitions that pass the ad scene only in the free edition.
 */
using UnityEngine;
using Xunit;

public class FlowTests
{
	[Fact]
	public void CarLoaderLoadsTheSavedVehicleInItsSavedColour()
	{
		GameWorld.Clear();
		foreach (string name in new[] { "AmbulanceV2", "FireTruck" })
		{
			var prefab = new GameObject(name);
			prefab.SetActive(false);
			prefab.AddComponent<MeshRenderer>();
			// Three colours, so a colour index can only be 0, 1 or 2.
			prefab.AddComponent<ColorSwitcher>().colors = new[] { Color.red, Color.green, Color.blue };
			Resources.Register("RaceCars/" + name, prefab);
		}
		PrefabSelection.Save("RaceCars/", "FireTruck");
		// The stored colour number is one more than the index the test expects: 3 gives index 2,
		// which is blue in the list above.
		PlayerPrefs.SetInt("VehicleColor", 3);

		new GameObject("CarLoader").AddComponent<CarLoader>();
		// One frame is enough for the loader to spawn the saved prefab.
		PlayerLoop.Step();

		// The "(Clone)" suffix shows the car is an instance made from the registered prefab, not
		// the prefab itself.
		Assert.Equal("FireTruck(Clone)", CarLoader.playerGameObject.name);
		Assert.Equal(2, CarLoader.playerGameObject.GetComponent<ColorSwitcher>().currentColorIndex);
		Assert.Equal(Color.blue, CarLoader.playerGameObject.GetComponent<MeshRenderer>().material.color);
	}

	[Fact]
	public void RefusedPurchaseLeavesTheEditionFreeAndTheSelectionUnchanged()
	{
		var c = GameWorld.Load("GarageScene", System.IO.TextWriter.Null);
		c.Execute("wait 4");
		c.Execute("tap BackButton");
		c.Execute("wait 4");
		Assert.Equal("Fire Truck", GameWorld.Text("ItemNameText"));
		c.Execute("hold BuyButton 1");
		c.Execute("wait 1");

		Assert.StartsWith("Unable to purchase", IapInterface.iapStatus);
		Assert.True(FreeVsPaidManager.isFreeVersion);
		// The purchase was refused, so the saved selection must not have moved to the browsed
		// vehicle.
		Assert.NotEqual("FireTruck", PlayerPrefs.GetString("SelectedPrefab-RaceCars/"));
	}

	[Fact]
	public void TransitionPassesTheAdSceneInTheFreeEditionAndGoesStraightWhenPaid()
	{
		GameWorld.Reset();
		var c = GameWorld.Open("TitleScene", System.IO.TextWriter.Null);
		c.Execute("wait 1");
		SceneTransitionManager.StartFadeToNextScreen("GarageScene");
		// The second request comes while the first fade is still running, and the test expects
		// only the first target to be stored.
		SceneTransitionManager.StartFadeToNextScreen("MapScene");
		c.Execute("wait 2");
		Assert.Equal("AdScene", Application.loadedLevelName);
		Assert.Equal("GarageScene", PlayerPrefs.GetString("PostAdScene"));
		c.Execute("tap NoButton");
		c.Execute("wait 2");
		Assert.Equal("GarageScene", Application.loadedLevelName);

		// With the paid edition set, the next transition must load its scene directly, with no ad
		// scene in between.
		FreeVsPaidManager.SetToPaidVersion();
		SceneTransitionManager.StartFadeToNextScreen("TitleScene");
		c.Execute("wait 2");
		Assert.Equal("TitleScene", Application.loadedLevelName);
	}
}
