using UnityEngine;
using Xunit;

public class FlowTests
{
	// The example's full-version id: IapInterface initialises billing once per process.
	const string FullVersionId = "com.example.drivinggame.fullversion";

	static IapInterface Iap()
	{
		Unibiller.RegisterItem(new PurchasableItem(FullVersionId, "Full Version", "All vehicles", "$2.99"));
		var go = new GameObject("IapInterface");
		go.SetActive(false);
		var iap = go.AddComponent<IapInterface>();
		iap.inAppPurchaseID = FullVersionId;
		go.SetActive(true);
		return iap;
	}

	[Fact]
	public void CarLoaderLoadsTheSavedVehicleInItsSavedColour()
	{
		GameWorld.Clear();
		foreach (string name in new[] { "AmbulanceV2", "FireTruck" })
		{
			var prefab = new GameObject(name);
			prefab.SetActive(false);
			prefab.AddComponent<MeshRenderer>();
			prefab.AddComponent<ColorSwitcher>().colors = new[] { Color.red, Color.green, Color.blue };
			Resources.Register("RaceCars/" + name, prefab);
		}
		PrefabSelection.Save("RaceCars/", "FireTruck");
		PlayerPrefs.SetInt("VehicleColor", 3);

		new GameObject("CarLoader").AddComponent<CarLoader>();
		PlayerLoop.Step();

		Assert.Equal("FireTruck(Clone)", CarLoader.playerGameObject.name);
		Assert.Equal(2, CarLoader.playerGameObject.GetComponent<ColorSwitcher>().currentColorIndex);
		Assert.Equal(Color.blue, CarLoader.playerGameObject.GetComponent<MeshRenderer>().material.color);
	}

	[Fact]
	public void RefusedPurchaseLeavesTheEditionFree()
	{
		GameWorld.Clear();
		var iap = Iap();
		PlayerLoop.Step();
		iap.DoPurchase();
		PlayerLoop.Run(0.5f);

		Assert.StartsWith("Unable to purchase", IapInterface.iapStatus);
		Assert.True(FreeVsPaidManager.isFreeVersion);
	}

	[Fact]
	public void TransitionPassesTheAdSceneInTheFreeEditionAndGoesStraightWhenPaid()
	{
		GameWorld.Reset();
		var c = GameWorld.Open("TitleScene", System.IO.TextWriter.Null);
		c.Execute("wait 1");
		SceneTransitionManager.StartFadeToNextScreen("GarageScene");
		SceneTransitionManager.StartFadeToNextScreen("MapScene");
		c.Execute("wait 2");
		Assert.Equal("AdScene", Application.loadedLevelName);
		Assert.Equal("GarageScene", PlayerPrefs.GetString("PostAdScene"));
		c.Execute("tap NoButton");
		c.Execute("wait 2");
		Assert.Equal("GarageScene", Application.loadedLevelName);

		FreeVsPaidManager.SetToPaidVersion();
		SceneTransitionManager.StartFadeToNextScreen("TitleScene");
		c.Execute("wait 2");
		Assert.Equal("TitleScene", Application.loadedLevelName);
	}
}
