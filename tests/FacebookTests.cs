/*
 * Checks the Facebook layer against the SDK's test double. FacebookManager.Log must hand FB the
 * event name, its value and the very same parameter dictionary. The example Pay menu, fetched by
 * name from FacebookManager's assembly, must send one request for the typed product and then
 * report a cancelled response. Each test clears FB's static record lists first.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.Unity.Example;
using UnityEngine;
using Xunit;

public class FacebookTests : EngineTest
{
    [Fact]
    public void LogSendsTheEventWithItsData()
    {
        FB.LoggedEvents.Clear();
        FacebookManager facebook = Singleton<FacebookManager>.Instance;
        Engine.Frame();
        Dictionary<string, object> data = new Dictionary<string, object>() { { "fb_item", "Bat" } };
        facebook.Log("fb_click_share_item", 1, data);

        FB.AppEvent logged = Assert.Single(FB.LoggedEvents);
        Assert.Equal("fb_click_share_item", logged.name);
        Assert.Equal(1f, logged.valueToSum);
        Assert.Same(data, logged.parameters);
    }

    [Fact]
    public void PayExampleSendsOneRequestForTheTypedProductAndShowsItUnpaid()
    {
        FB.Canvas.PayRequests.Clear();
        GameObject go = new GameObject("Pay");
        go.SetActive(false);
        MenuBase pay = (MenuBase)go.AddComponent(typeof(FacebookManager).Assembly.GetType("Facebook.Unity.Example.Pay"));
        go.SetActive(true);
        Engine.Frame();
        pay.Type("Product: ", "feet");
        pay.Click("Call Pay");

        Assert.Equal(new[] { "feet" }, FB.Canvas.PayRequests);
        Assert.StartsWith("Cancelled Response", pay.LastResponse);
    }
}
