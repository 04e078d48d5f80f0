/*
 * Tests the garage shop against a served backend and the Google IAB test hooks. Purchases fail
 * unless TestApprovePurchases is set, and a paid car unlocks only after verify_reciepts lists it.
 * The tests also cover restore, NOS and bundle purchases, and cars won by watching videos. Garage
 * resets the state, serves default replies, loads the garage and runs 90 frames so the store's
 * startup query and restore finish. It then empties the server's received queue, so later asserts
 * see only the requests each test caused. Locked reads a car's "_locked_status" preference with
 * "true" as default, so a car never written counts as locked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop: store purchases (unpaid unless a test pays), the receipts the server verifies, restore, bundles
/// and the cars won by videos.</summary>
public class ShopTests
{
    /// <summary>
    /// An empty product list with no error; it is served by default for both purchased and verified
    /// products, so nothing unlocks unless a test serves more.
    /// </summary>
    const string NoProducts = "{\"Products\":[],\"Error\":\"\"}";

    /// <summary>The garage with the server answering, after the store's first query and restore have run.</summary>
    static void Garage(bool serverOn = true)
    {
        GarageTests.Reset();
        GoogleIAB.TestReset();
        // With verification on, an approved purchase unlocks nothing until the server confirms it.
        InAppRecieptManager.IsInAppVerificationEnabled = true;
        NetworkChecker.EnableOfflineHack = false;
        // serverOn false leaves get_consumable unanswered, which makes a purchase end with the
        // server-not-responding message.
        if (serverOn) World.Serve("get_consumable", "{\"Nos\":0,\"Smoke\":0,\"Effect\":0,\"EnableAds\":true,\"Error\":\"\"}");
        World.Serve("get_purchased_products", NoProducts);
        World.Serve("verify_reciepts", NoProducts);
        World.Load("MainmenuGarage");
        World.Frames(90);
        // The requests from loading are dropped, so later searches of Received find only this
        // test's requests.
        while (World.Server.Received.TryDequeue(out _)) { }
    }

    static string Message()
    {
        GameObject label = Commands.Find("MessageBox/Message/Label");
        // Returns null while no message box is open.
        return label != null ? label.GetComponent<UILabel>().text : null;
    }

    static void UntilMessage(string start) { World.Until(() => Message() != null && Message().StartsWith(start)); }

    /// <summary>
    /// Reads the stored string, so a car counts as unlocked only when "false" was written for it.
    /// </summary>
    static string Locked(string car) { return PlayerPrefsWrapper.GetString(car + "_locked_status", "true"); }

    [Fact]
    public void AnUnpaidPurchaseIsRefusedAndTheCarStaysLocked()
    {
        Garage();
        // Next moves the car panel to BlackPanther, the car whose lock state is checked below.
        GarageTests.Click("CarPanel/Next");
        GarageTests.Click("Shop/Locked/Buy");
        UntilMessage("Purchase failed: unpaid");
        Assert.Null(Commands.Find("ProgressMessage"));
        Assert.Equal("true", Locked("BlackPanther"));
        Assert.True(GarageTests.Shown("Shop/Locked"));
        // The chosen body model stays NissanPatrol, so a failed purchase doesn't switch the car.
        Assert.Equal("NissanPatrol", PlayerPrefsWrapper.GetString("car_body_model"));
    }

    [Fact]
    public void WithTheServerDownNothingIsBought()
    {
        Garage(serverOn: false);
        // With purchases approved, the empty OwnedPurchases shows that the failure comes from the
        // missing server reply.
        GoogleIAB.TestApprovePurchases = true;
        GarageTests.Click("CarPanel/Next");
        GarageTests.Click("Shop/Locked/Buy");
        UntilMessage("The server is not responding");
        Assert.Null(Commands.Find("ProgressMessage"));
        Assert.Empty(GoogleIAB.OwnedPurchases);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void APaidCarIsUnlockedOnlyOnceTheServerVerifiesItsReceipt(bool verified)
    {
        Garage();
        GoogleIAB.TestApprovePurchases = true;
        // Only the verified case lists blackpanther with status 1; the other case keeps the
        // default empty list.
        if (verified) World.Serve("verify_reciepts", "{\"Products\":[{\"ProductID\":\"blackpanther\",\"Status\":1}],\"Error\":\"\"}");
        GarageTests.Click("CarPanel/Next");
        GarageTests.Click("Shop/Locked/Buy");
        UntilMessage("Purchase Successful! Please wait for verification");
        World.Until(() => World.Server.Received.Any(r => r.Contains("verify_reciepts.jsp") && r.Contains("blackpanther")));
        // The wait ends when the verify request for blackpanther has been sent, and the 30 frames
        // give its reply time to be handled before the lock is read.
        World.Frames(30);
        Assert.Equal(verified ? "false" : "true", Locked("BlackPanther"));
        Assert.Equal(verified, !GarageTests.Shown("Shop/Locked"));
    }

    [Fact]
    public void RestoreSendsTheStoresPurchasesAndUnlocksWhatTheServerVerified()
    {
        Garage();
        // The store reports this purchase as owned, so restore has a receipt to send.
        GoogleIAB.OwnedPurchases.Add(new GooglePurchase { productId = "godzilla", orderId = "o1", originalJson = "{\"productId\":\"godzilla\"}" });
        World.Serve("get_purchased_products", "{\"Products\":[{\"ProductID\":\"godzilla\",\"Status\":1}],\"Error\":\"\"}");
        GameObject restore = Commands.Find("GarageIcon").transform.Find("RestoreInApp").gameObject;
        // The restore button starts hidden, so it is activated to make the click land.
        restore.SetActive(true);
        GarageTests.Click("GarageIcon/RestoreInApp");
        World.Until(() => Locked("Godzilla") == "false");
        World.Until(() => World.Server.Received.Any(r => r.Contains("verify_reciepts.jsp") && r.Contains("godzilla")));
        // BlackPanther stays locked because no reply listed it.
        Assert.Equal("true", Locked("BlackPanther"));
    }

    [Fact]
    public void AnUnpaidNosPurchaseAddsNoNos()
    {
        Garage();
        GarageTests.Click("GarageIcon/BuyNos");
        GarageTests.Click("BuyNosGUI/Buy");
        UntilMessage("Purchase failed");
        Assert.Null(Commands.Find("ProgressMessage"));
        // NOS is read with a default of 0, so any stored count would fail this check.
        Assert.Equal(0, PlayerPrefsWrapper.GetInt("NOS", 0));
    }

    [Fact]
    public void BundlesFromTheServerAreListedAndTheirPurchaseIsRefusedUnpaid()
    {
        Garage();
        // After this reply the Bundles icon appears, and the BlackPanther page shows a bundle
        // offer because the car is one of the bundle's items.
        World.Serve("get_product_bundles", "{\"bundles\":[{\"id\":\"monster_pack\",\"items\":[\"Godzilla\",\"BlackPanther\"],\"available\":true}],\"error\":\"\"}");
        World.Until(() => GarageTests.Shown("GarageIcon/Bundles"));
        GarageTests.Click("CarPanel/Next");
        Assert.True(GarageTests.Shown("Shop/BundleOffer"));
        GarageTests.Click("GarageIcon/Bundles");
        Assert.True(GarageTests.Shown("table/Bundle(Clone)/Buy"));
        GarageTests.Click("table/Bundle(Clone)/Buy");
        UntilMessage("Purchase failed: unpaid: purchase of monster_pack");
        Assert.Null(Commands.Find("ProgressMessage"));
    }

    [Fact]
    public void ACarWonByVideosIsChosenFromTheFreeCarsAndWithNoAdReadyTheGameSaysSo()
    {
        GarageTests.Reset();
        // The checker is built between BeginBuild and EndBuild, disabled and kept across scene
        // loads, so the product configs added by hand below are the ones the garage uses.
        Engine.BeginBuild();
        var checker = new GameObject("NetworkChecker").AddComponent<NetworkChecker>();
        checker.enabled = false;
        Object.DontDestroyOnLoad(checker.gameObject);
        Engine.EndBuild();
        checker.productConfigurations.Add(new ProductConfiguration { id = "Godzilla", maxAdCount = 3 });
        checker.productConfigurations.Add(new ProductConfiguration { id = "Furai", maxShareCount = 2 });
        World.Serve("get_ad_priority", "[\"UnityAds\",\"Vungle\"]");
        World.Load("MainmenuGarage");
        World.Frames(2);

        GarageTests.Click("Button(videoCars)");
        // Only Godzilla has a maxAdCount, and Car1 is absent, so Furai, which has only
        // maxShareCount, isn't listed.
        Assert.False(GarageTests.Shown("CarsView/Car1"));
        GarageTests.Click("CarsView/Car0");
        World.Frames(5);
        // Choosing a car closes the video car list and shows that car's info.
        Assert.False(GarageTests.Shown("VideoCars"));
        Assert.Equal("Godzilla", Commands.Find("CarInfo/Name").GetComponent<UILabel>().text);
        GarageTests.Click("Shop/WatchCarAds");
        UntilMessage("No video is available");
    }
}
