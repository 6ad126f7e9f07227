using UnityEngine;
using System.Collections.Generic;

public class WoodHandler : MonoBehaviour {

	/*----------*/
	/* SINGLETON*/
	public static WoodHandler wh;
	
	/*---------*/
	/* FIELDS  */
	public DataManager.block_type currBlockType;
	/// <summary>
	/// Guards against counting the same piece twice once the attached list is empty.
	/// </summary>
	public bool isProjectComplete = false;
	public GameObject mWholeBlock;
	public List<GameObject> mAttachedChipsList;
	public List<GameObject> mDetachedChipsList;

	void Awake () {
		//Check if instance already exists
		if (wh == null) {
			//if not, set instance to this
			DontDestroyOnLoad(this.transform.root.gameObject);
			wh = this;
		}
		//If instance already exists and it's not this:
		else if (wh != this) {
			//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a WoodHandler.
			Destroy (this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		mWholeBlock = GameObject.FindGameObjectWithTag ("WholeBlock");
		mAttachedChipsList = new List<GameObject> ();
		mDetachedChipsList = new List<GameObject> ();
	}

	public void CreateNewBlock(DataManager.block_type type) {
		// The old block goes before the new one is made, or mWholeBlock would be destroyed right
		// after being set.
		DestroyOldBlock ();
		switch (type) {
		case DataManager.block_type.Egg:
			mWholeBlock = Instantiate (Resources.Load ("Prefabs/BlockEgg", typeof(GameObject))) as GameObject;
			currBlockType = DataManager.block_type.Egg;
			break;
		case DataManager.block_type.Cube:
			mWholeBlock = Instantiate (Resources.Load ("Prefabs/BlockCube", typeof(GameObject))) as GameObject;
			currBlockType = DataManager.block_type.Cube;
			break;
		case DataManager.block_type.Pyramid:
			mWholeBlock = Instantiate (Resources.Load ("Prefabs/BlockPyramid", typeof(GameObject))) as GameObject;
			currBlockType = DataManager.block_type.Pyramid;
			break;
		}
		// The flag is reset here, while the new prefab's chips register themselves in their own
		// Start.
		isProjectComplete = false;
	}

	public void AddAttachedChip(GameObject go) {
		mAttachedChipsList.Add (go);
		Debug.Log ("Attached Chips: " + mAttachedChipsList.Count);
	}

	public void AddDetachedChip(GameObject go) {
		mDetachedChipsList.Add (go);
		Debug.Log ("Detached Chips: " + mDetachedChipsList.Count);
	}
	public void RemoveAttachedChip(GameObject go) {
		mAttachedChipsList.Remove (go);
		Debug.Log ("Attached Chips: " + mAttachedChipsList.Count);
		// Completion fires once, on the removal that empties the list.
		if (mAttachedChipsList.Count == 0 && !isProjectComplete) {
			DataManager.dm.MarkProjectComplete(currBlockType);
			isProjectComplete = true;
		}
	}

	public void RemoveDetachedChip(GameObject go) {
		mDetachedChipsList.Remove (go);
		Debug.Log ("Detached Chips: " + mDetachedChipsList.Count);
	}

	public void DestroyOldBlock() {
		//destroy existing whole block and detached chips
		//detached chips are destroyed automatically when getting below certain y value
		mAttachedChipsList = new List<GameObject>();
		Debug.Log ("Detached Chip count: " + mDetachedChipsList.Count);
		// Only entries above index 100 are destroyed here; the rest are left to fall and be culled
		// below y = -30.
		for (int i = mDetachedChipsList.Count-1; i > 100; i--) {
			Destroy(mDetachedChipsList[i]);
			mDetachedChipsList.RemoveAt(i);
		}
		Destroy (mWholeBlock);
	}
}
