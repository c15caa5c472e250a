using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ShopScratch : IDisposable
{
	readonly LobbyTests lobby = new LobbyTests();
	public void Dispose() { lobby.Dispose(); }

	static void Show()
	{
		Console.WriteLine("----");
		foreach (UILabel label in (UILabel[])UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			if (!string.IsNullOrEmpty(label.text) && label.gameObject.activeInHierarchy)
				Console.WriteLine("label " + label.name + ": " + label.text);
		foreach (UISysFontLabel label in (UISysFontLabel[])UnityEngine.Object.FindObjectsOfType(typeof(UISysFontLabel)))
			if (!string.IsNullOrEmpty(label.Text) && label.gameObject.activeInHierarchy)
				Console.WriteLine("label " + label.name + ": " + label.Text);
	}
	void Step(int n) { for (int i = 0; i < n; i++) { Engine.Step(0.05f); System.Threading.Thread.Sleep(5); } }

	[Fact]
	public void Scratch()
	{
		lobby.SignInReturning("3001", "Shopper");
		PlayerPrefs.SetString("ShopBuyEventDate", DateTime.Today.Ticks.ToString());
		PlayerPrefs.SetString("FirstBuyDate", DateTime.Today.Ticks.ToString());
		lobby.EnterLobby();
		LobbyTests.Click("shopButton");
		LobbyTests.Click("tab1"); Step(10);
		LobbyTests.Click("ShopItemSlot(Clone)/buyButton"); Step(2);
		LobbyTests.Click("RewardCharacterUI(Clone)/rootCamera/buyButton"); Step(10); Show();
		LobbyTests.Click("rebuyButton"); Step(10); Show();
		Console.WriteLine("cash " + UserManager.instance.myUser.cash);
	}
}
