using UnityEngine;

public class BuyButton : MonoBehaviour
{
    public string[] ItemNames;
    //Update each frame
    void Update()
    {
        //If the user has already purchased the named item, the item is greyed out on the UI and cannot be clicked.
        if (PurchaseManager.HasBoughtProduct(ItemNames) || PurchaseManager.HasBoughtProduct("All"))
        {
            // sharedMaterial changes the material asset itself, so every renderer sharing it is
            // tinted too.
            renderer.sharedMaterial.color = new Color(0.25f, 0.25f, 0.25f);
            // Once disabled, Update no longer runs to restore the colour, and clicks are ignored.
            enabled = false;
        }
        else renderer.sharedMaterial.color = new Color(1, 1, 1);
    }
    //When the user has selected a purchasable option, it uses the name from an array to populate the purchasemanager
    void OnMouseUpAsButton()
    {
        if (enabled)
        {
            foreach (string ItemName in ItemNames)
            {
                PurchaseManager.BuyProduct(ItemName);
            }
        }
    }
}
