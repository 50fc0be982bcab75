/*
 * When the game is pro or ad removal was bought, zeroes the vertical relative offset of a
 * bottom-side UIAnchor each time this component is enabled.
 */
using UnityEngine;

public class BottomAnchorBannerOffset : MonoBehaviour
{
  void OnEnable()
  {
    if(CoinDozerPlatforms.IsPro || ShopManager.RemoveAdsPurchased)
    {
      UIAnchor uianchor = gameObject.GetComponent<UIAnchor>();
      if(uianchor != null)
      {
        if(uianchor.side == UIAnchor.Side.Bottom || uianchor.side == UIAnchor.Side.BottomLeft ||
           uianchor.side == UIAnchor.Side.BottomRight)
        {
          uianchor.relativeOffset.y = 0.0f;
        }
      }
    }
  }
}
