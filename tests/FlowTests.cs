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

	static TextMesh Text(string name, Transform parent = null)
	{
		var text = new GameObject(name).AddComponent<TextMesh>();
		text.transform.parent = parent;
		return text;
	}

	static void RegisterScenes()
	{
		Application.RegisterLevel("GarageScene", () => new GameObject("Garage"));
		Application.RegisterLevel("MapScene", () => new GameObject("Map"));
		Application.RegisterLevel("AdScene", () =>
		{
			var ad = new GameObject("AdSceneManager").AddComponent<AdSceneManager>();
			ad.iapInterface = Iap();
			ad.unlockButton = new GameObject("UnlockButton").AddComponent<ButtonIn3D>();
			ad.noButton = new GameObject("NoButton").AddComponent<ButtonIn3D>();
			ad.noButton.keyMappingName = "Jump";
			ad.cost = Text("Cost");
			ad.parentGateMessage = Text("ParentGate");
			ad.purchaseResultOverlay = new GameObject("PurchaseResult");
			Text("PurchaseResultText", ad.purchaseResultOverlay.transform);
		});
		Application.LoadLevel("GarageScene");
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
	public void FreeEditionTransitionPassesTheAdSceneThenGoesOnAfterNoThanks()
	{
		GameWorld.Clear();
		RegisterScenes();
		SceneTransitionManager.StartFadeToNextScreen("MapScene");
		PlayerLoop.Run(2f);
		Assert.Equal("AdScene", Application.loadedLevelName);
		Assert.Equal("MapScene", PlayerPrefs.GetString("PostAdScene"));

		Button2D.externalTapHeld = false;
		Input.SetKey(KeyCode.Space, true);
		PlayerLoop.Step();
		Input.SetKey(KeyCode.Space, false);
		PlayerLoop.Run(2f);
		Assert.Equal("MapScene", Application.loadedLevelName);
	}

	[Fact]
	public void PaidEditionTransitionGoesStraightToTheScene()
	{
		GameWorld.Clear();
		RegisterScenes();
		FreeVsPaidManager.SetToPaidVersion();
		SceneTransitionManager.StartFadeToNextScreen("MapScene");
		PlayerLoop.Run(2f);

		Assert.Equal("MapScene", Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("PostAdScene"));
	}
}
