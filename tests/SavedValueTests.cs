using UnityEngine;
using Xunit;

// Job 26: ints kept encrypted (AES) and in PlayerPrefs.
public class SavedValueTests : GameTest
{
	[Fact]
	public void ProtectTypeSaveKeepsTheValueEncryptedInPlayerPrefs()
	{
		DataManager.Instance.myMoney.Value = 1234;

		string stored = PlayerPrefs.GetString("myMoney");
		Assert.NotEqual("", stored);
		Assert.DoesNotContain("1234", stored);
		Assert.Equal(1234, new ProtectTypeSave("myMoney").Value);
	}

	[Fact]
	public void ProtectTypeKeepsTheValueInMemory()
	{
		ProtectType kills = new ProtectType(7);
		kills.Value++;
		Assert.Equal(8, kills.Value);
	}
}
