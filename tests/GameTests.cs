using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[Serializable]
public class Impostor {
	public int total = 7;
}

public class GameTests {
	public GameTests() {
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "carving-test-" + Guid.NewGuid()));
	}

	static string Logged(Action action) {
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static DataManager StartDataManager() {
		DataManager.dm = null;
		return new GameObject("DataManager").AddComponent<DataManager>();
	}

	[Fact]
	public void J1_StartsWithTheSavedCollection() {
		DataManager first = StartDataManager();
		Assert.Equal(0, first.total);
		first.totalCubes = 2;
		first.total = 2;
		first.Save();
		DataManager loaded = StartDataManager();
		Assert.Equal(2, loaded.totalCubes);
		Assert.Equal(2, loaded.total);
	}

	[Fact]
	public void J1_ASaveOfAnotherTypeIsRefusedAndLogged() {
		using (FileStream file = File.Create(Application.persistentDataPath + "/playerInfo.dat")) {
#pragma warning disable SYSLIB0011
			new BinaryFormatter().Serialize(file, new Impostor());
#pragma warning restore SYSLIB0011
		}
		DataManager dm = null;
		string log = Logged(() => dm = StartDataManager());
		Assert.Contains("Unexpected type in save file: Impostor", log);
		Assert.Equal(0, dm.total);
	}
}
