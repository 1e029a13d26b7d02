using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void StartOnAFreshSaveWritesTheDefaultOptionsAndSelectsTheirButtons()
	{
		Load("Menu");
		MenuInicial menu = Find<MenuInicial>();
		Assert.Equal(3, PlayerPrefs.GetInt("oponentes"));
		Assert.Equal(1, PlayerPrefs.GetInt("dificuldade"));
		Assert.Equal(0, PlayerPrefs.GetInt("camera"));
		Assert.True(menu.oponentesSelec[2].Value);
		Assert.True(menu.dificuldadeSelec[1].Value);
		Assert.True(menu.cameraSelec[0].Value);
		Assert.Equal("PLAYER", PlayerPrefs.GetString("playerName"));
	}
}
