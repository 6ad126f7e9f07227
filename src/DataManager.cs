using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class DataManager : MonoBehaviour {

	/*----------*/
	/* SINGLETON*/
	public static DataManager dm;

	/*---------*/
	/* FIELDS  */
	public int total = 0;
	public int totalEggs = 0;
	public int totalCubes = 0;
	public int totalPyramids = 0;

	/// <summary>
	/// Load runs on the surviving instance even when this duplicate is being destroyed.
	/// </summary>
	void Awake () {
		//Check if instance already exists
		if (dm == null) {
			//if not, set instance to this
			DontDestroyOnLoad(this.transform.root.gameObject);
			dm = this;
		}
		//If instance already exists and it's not this:
		else if (dm != this) {
			//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a DataManager.
			Destroy (this.gameObject);
		}
		// Counts from disk replace the field defaults of zero; with no save file they stay at
		// zero.
		dm.Load ();
	}

	public void Save () {
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Create (Application.persistentDataPath + "/playerInfo.dat");
		PlayerData data = new PlayerData ();
		data.total = this.total;
		data.totalEggs = this.totalEggs;
		data.totalCubes = this.totalCubes;
		data.totalPyramids = this.totalPyramids;
		bf.Serialize (file, data);
		file.Close ();
		Debug.Log ("data saved to: " + Application.persistentDataPath + "/playerInfo.dat" + "| " + total + totalEggs + totalCubes + totalPyramids);
	}
	
	public void Load () {
		if (File.Exists (Application.persistentDataPath + "/playerInfo.dat")) {
			BinaryFormatter bf = new BinaryFormatter ();
			// Restricting the binder makes a save holding any other type throw instead of being
			// read.
			bf.Binder = new PlayerDataBinder ();
			FileStream file = File.Open (Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
			// A corrupt or foreign file throws here; the stream is closed on that path too.
			PlayerData data;
			try {
				data = (PlayerData)bf.Deserialize (file);
			} finally {
				file.Close ();
			}
			this.total = data.total;
			this.totalEggs = data.totalEggs;
			this.totalCubes = data.totalCubes;
			this.totalPyramids = data.totalPyramids;
			Debug.Log ("data loaded from: " + Application.persistentDataPath + "/playerInfo.dat" + "| " + total + totalEggs + totalCubes + totalPyramids);
		}
	}

	public enum block_type {Egg, Cube, Pyramid}

	public void MarkProjectComplete(block_type type) {
		switch (type) {
		case block_type.Egg:
			totalEggs++;
			break;
		case block_type.Cube:
			totalCubes++;
			break;
		case block_type.Pyramid:
			totalPyramids++;
			break;
		}
		// The total is recomputed from the three counts rather than incremented, so it always
		// matches their sum.
		total = totalEggs + totalCubes + totalPyramids;
		Save ();
		// The save happens before the UI refresh, so the shown counts are already on disk.
		UIHandler.uih.OnProjectCompleted ();
	}
}

/// <summary>
/// The field names and the type's full name form the save format; renaming them breaks loading of
/// older files.
/// </summary>
[System.Serializable]
class PlayerData {
	public int total;
	public int totalEggs;
	public int totalCubes;
	public int totalPyramids;
}

//Only lets the save file deserialize into PlayerData
class PlayerDataBinder : SerializationBinder {
	public override Type BindToType (string assemblyName, string typeName) {
		if (typeName == typeof(PlayerData).FullName) {
			return typeof(PlayerData);
		}
		throw new SerializationException ("Unexpected type in save file: " + typeName);
	}
}
