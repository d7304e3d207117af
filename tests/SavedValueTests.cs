using System.IO;
using UnityEngine;
using Xunit;

// Job 26: ints kept encrypted (AES), in memory (ProtectType) and in PlayerPrefs (ProtectTypeSave).
public class SavedValueTests : GameTest
{
	[Fact]
	public void SavedMoneyIsEncryptedInPlayerPrefsAndReadBackNextRun()
	{
		string file = Path.GetTempFileName();
		PlayerPrefs.FilePath = file;
		DataManager.Instance.myMoney.Value = 1234;
		string stored = PlayerPrefs.GetString("myMoney");

		Host.Reset();
		PlayerPrefs.FilePath = file;
		File.Delete(file);

		Assert.NotEqual("", stored);
		Assert.DoesNotContain("1234", stored);
		Assert.Equal(1234, DataManager.Instance.myMoney.Value);
	}

	// A second Init makes the password 32 characters; the value still reads back through the cipher.
	[Fact]
	public void ProtectTypeReadsBackThroughTheCipherAfterInitAgain()
	{
		ProtectType kills = new ProtectType(7);
		kills.Init(41);
		kills.Value++;
		Assert.Equal(42, kills.Value);
	}
}
