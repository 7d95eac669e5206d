/// <summary>
/// A store that Billing sends its requests to: GooglePlayBilling on the device,
/// UnityEditorTestBilling in the editor.
/// </summary>
public interface IBillingPlatform
{
	void getItemDetail(string itemID);
	void purchaseItem(string itemID);
	void restoreItems();
}
