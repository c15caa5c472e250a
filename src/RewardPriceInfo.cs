/*
 * Shows a shop item's price with a currency icon placed just left of the printed number: a crystal
 * for cash prices and a heart for any other price type.
 */
using UnityEngine;

public class RewardPriceInfo : MonoBehaviour
{
    public UISprite priceSprite;
    public UILabel priceLabel;

	public void Hide ()
    {
        gameObject.SetActive(false);
    }

    public void SetPrice(ShopItemData data)
    {
        gameObject.SetActive(true); ;
        // A positive discounted price wins; zero or less falls back to the normal price.
        if(0 < data.discounted_price)
        {
            priceLabel.text = data.discounted_price.ToString();
        }
        else
        {
            priceLabel.text = data.price.ToString();
        }

        Vector2 size = CommonUtil.CalculatePrintedSize(priceLabel);
        // The icon goes to the label's x minus the printed text width minus 2, e.g. x 50 with text
        // 30 wide gives 18.
        CommonUtil.SetLocalPositionX(priceSprite.gameObject, priceLabel.transform.localPosition.x - size.x - 2f);

        if (data.priceType == ITEM_PRICE_TYPE.CASH)
        {
            CommonUtil.SetSprite(priceSprite, "ico_Crystal", 1f);
        }
        else
        {
            CommonUtil.SetSprite(priceSprite, "ico_heart", 1f);
        }
    }
}
