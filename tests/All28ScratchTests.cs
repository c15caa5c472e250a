using UnityEngine;
using Xunit;

[Collection("Engine")]
public class All28ScratchTests
{
	[Fact]
	public void Scratch()
	{
		using (GameRun game = new GameRun())
		{
			game.ToLobby("Hero");
			LobbyCharacterView view = LobbyMain.instance.characterView;
			game.Until(() => view.dataList[0].characterObj_ != null);
			GameObject d = GameRun.Find("drag1"); System.Console.WriteLine("DRAG " + (d == null ? "null" : d.activeInHierarchy + " " + NGUITools.FindInParents<UICamera>(d)));
			foreach (UICamera c in (UICamera[])Object.FindObjectsOfType(typeof(UICamera))) System.Console.WriteLine("CAM " + (c.transform.parent == null ? "" : c.transform.parent.name) + "/" + c.name + " " + c.gameObject.activeInHierarchy + " " + c.IsCollisionEnabled());
			float before = view.dataList[0].rotateY;
			Assert.True(UICamera.Drag(GameRun.Find("drag1"), new Vector2(20f, 0f)));
			Assert.Equal(before - 10f, view.dataList[0].rotateY);
			Assert.NotNull(view.dataList[0].characterObj_.GetComponent<WeaponScaler>());
			TimerManager.instance.expBoosterData.Setup(0, 7200);
			game.Until(() => GameRun.Shown("expBoost"));
			GameRun.Click("expBoost");
			Assert.Equal(Localization.Localize("LOBBY24"), TooltipUI.instance.titleLabel.text);
			System.Console.WriteLine("TOOLTIP " + TooltipUI.instance.titleLabel.text + " | " + TooltipUI.instance.descLabel.text);
			ProgressUI.instance.Show();
			Assert.NotNull(GameRun.Find("spinner").GetComponent<RotateProgress>());
		}
	}
}
