/*
 * Keeps one persistent UI controller that finds its panels, texts and the rotate and carve buttons
 * by name at Start, hides the panels, and switches them from button callbacks. The selected tool
 * button is shared state that chip handlers read through the two active-mode properties to decide
 * whether a touch rotates or carves. A new project rolls a block type that is handed to
 * WoodHandler on accept, and collection texts are refreshed from DataManager's counters.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIHandler : MonoBehaviour {

	/*----------*/
	/* SINGLETON*/
	public static UIHandler uih;

	/*---------*/
	/* GAMEOBJECTS  */
	public GameObject mBackPanel;
	public GameObject mMenuPanel;
	public GameObject mNewProjectPanel;
	public Text mNewProjectType;
	public GameObject mCollectionPanel;
	public Text mColTot;
	public Text mColEgg;
	public Text mColCub;
	public Text mColPyr;
	private Button mButtonRotate;
	private Button mButtonCarve;
	private Button _mSelectedButt;
	private int randomBlock;


	/*-----------*/
	/* PROPERTIES  */
	private Button mSelectedButt {
		get { 
			return _mSelectedButt; 
		}
		// Setting recolours the previous button white before marking the new one red, so the
		// backing field must already hold a button.
		set { 
			_mSelectedButt.image.color = Color.white;
			_mSelectedButt = value;
			_mSelectedButt.image.color = Color.red;
		}
	}

	public bool mIsRotateButtonActive {
		get {
			if (mSelectedButt == mButtonRotate) {
				return true;
			}
			return false;
		}
	}

	public bool mIsCarveButtonActive {
		get {
			if (mSelectedButt == mButtonCarve) {
				return true;
			}
			return false;
		}
	}

	void Awake () {
		//Check if instance already exists
		if (uih == null) {
			//if not, set instance to this
			DontDestroyOnLoad(this.transform.root.gameObject);
			uih = this;
		}
		//If instance already exists and it's not this:
		else if (uih != this) {
			//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a UIHandler.
			Destroy (this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		mBackPanel = GameObject.Find ("BackPanel");
		mMenuPanel = GameObject.Find ("MenuPanel");
		mNewProjectPanel = GameObject.Find ("NewProjectPanel");
		mNewProjectType = GameObject.Find ("NewProjectType").GetComponent<Text> ();
		mCollectionPanel = GameObject.Find ("CollectionPanel");
		mColTot = GameObject.Find ("ColTot").GetComponent<Text> ();
		mColEgg = GameObject.Find ("ColEgg").GetComponent<Text> ();
		mColCub = GameObject.Find ("ColCub").GetComponent<Text> ();
		mColPyr = GameObject.Find ("ColPyr").GetComponent<Text> ();
		mBackPanel.gameObject.SetActive (false);
		mMenuPanel.gameObject.SetActive (false);
		mNewProjectPanel.gameObject.SetActive (false);
		mCollectionPanel.gameObject.SetActive (false);
		mButtonRotate = GameObject.Find ("RotateButton").GetComponent<Button> ();
		mButtonCarve = GameObject.Find ("CarveButton").GetComponent<Button> ();
		// The backing field is filled directly first so the setter has a previous button to
		// recolour; the setter then paints Rotate red, making rotate the starting mode.
		_mSelectedButt = mButtonRotate;
		mSelectedButt = mButtonRotate;
	}

	public void OnButtonRotatePushed() {
		mSelectedButt = mButtonRotate;
	}

	public void OnButtonCarvePushed() {
		mSelectedButt = mButtonCarve;
	}

	public void OnMenuButtonPushed() {
		mBackPanel.gameObject.SetActive (true);
		mMenuPanel.gameObject.SetActive (true);
	}

	public void OnBackPanelPushed() {
		mBackPanel.gameObject.SetActive (false);
		mMenuPanel.gameObject.SetActive (false);
		mNewProjectPanel.gameObject.SetActive (false);
		mCollectionPanel.gameObject.SetActive (false);
	}

	public void OnNewProjectButtonPushed() {
		// The integer overload excludes the upper bound, giving 0, 1 or 2, which match the order
		// Egg, Cube, Pyramid in DataManager.block_type; the accept handler casts this same number
		// back.
		randomBlock = Random.Range (0, 3);

		switch (randomBlock) {
		case 0:
			mNewProjectType.text = DataManager.block_type.Egg.ToString();
			break;
		case 1:
			mNewProjectType.text = DataManager.block_type.Cube.ToString();
			break;
		case 2:
			mNewProjectType.text = DataManager.block_type.Pyramid.ToString();
			break;
		}
		mNewProjectPanel.gameObject.SetActive (true);
		mMenuPanel.gameObject.SetActive (false);
		Advertisement.Show();
	}

	public void OnButtonAcceptPushed() {
		// Uses the type rolled by the last new-project press, so 2 becomes Pyramid.
		WoodHandler.wh.CreateNewBlock ((DataManager.block_type)randomBlock);
		mBackPanel.gameObject.SetActive (false);
		mMenuPanel.gameObject.SetActive (false);
		mNewProjectPanel.gameObject.SetActive (false);
	}

	public void OnButtonDeclinePushed() {
		mMenuPanel.gameObject.SetActive (true);
		mNewProjectPanel.gameObject.SetActive (false);
	}

	public void OnButtonCollectionPushed() {
		uih.UpdateUI ();
		mCollectionPanel.gameObject.SetActive (true);
		mMenuPanel.gameObject.SetActive (false);
	}

	/// <summary>
	/// Reached after DataManager has counted and saved a finished block, so the collection panel
	/// opens with the new totals.
	/// </summary>
	public void OnProjectCompleted() {
		uih.UpdateUI ();
		mBackPanel.gameObject.SetActive (true);
		mMenuPanel.gameObject.SetActive (false);
		mCollectionPanel.gameObject.SetActive (true);
	}

	public void UpdateUI() {
		mColTot.text = DataManager.dm.total.ToString ();
		mColEgg.text = DataManager.dm.totalEggs.ToString ();
		mColCub.text = DataManager.dm.totalCubes.ToString ();
		mColPyr.text = DataManager.dm.totalPyramids.ToString ();
	}
}
