/*
 * A bouncing modal with two region buttons. It stores the chosen region in preferences and
 * notifies subscribers through the onRegionChoosed event, and it hides itself on Start.
 */
using RSG;

public class ModalChooseRegion : ModalBounce {
    public UnityEngine.UI.Button btnVersionTW;
    public UnityEngine.UI.Button btnVersionGlobal;

    public delegate void OnRegionChoosed(string region);
    private event OnRegionChoosed onRegionChoosed;

    public void AddOnRegionChoosed(OnRegionChoosed callback) {
        onRegionChoosed += callback;
    }

    private void Start() {
        bindOnRegionButtonClick();
		Hide();
    }

    private void bindOnRegionButtonClick() {
        btnVersionTW.onClick.AddListener( ()=> {
			chooseRegion("Taiwan");
			// Subscribers are told the region even if it fails validation, in which case the modal
			// stays open.
			if ( onRegionChoosed != null ) {
				onRegionChoosed( "Taiwan" );
			}
		} );
        btnVersionGlobal.onClick.AddListener( () => {
			chooseRegion( "Global" );
			if ( onRegionChoosed != null ) {
				onRegionChoosed( "Global" );
			}
		} );
    }

	private void chooseRegion(string region) {
		if ( BuildConfig.Instance.IsValidRegion( region ) ) {
			PreferenceManager.Region = region;
			Hide();
		}
	}
}
