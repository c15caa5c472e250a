/*
 * Fills a PvP character card. It loads the character's portrait into the profile texture, then
 * picks the strategy icon sprite and localized description for attack, defense or support.
 */
using UnityEngine;

public class PVPCharInfo : MonoBehaviour
{
    public UITexture profile;
    public UISprite icon;
    public UILabel strategyDesc;

    public void SetCharacterInfo(int characterId, StrategyType strategyType)
    {
        CommonUtil.SetCharacterTexture(profile, characterId);

        // Any other strategy value leaves the icon sprite and the description text as they were.
        if (StrategyType.Attack == strategyType)
        {
            icon.spriteName = "ico_attack";
            strategyDesc.text = Localization.Localize("LOBBY13");
        }
        else if (StrategyType.Defense == strategyType)
        {
            icon.spriteName = "ico_defense";
            strategyDesc.text = Localization.Localize("LOBBY14");
        }
        else if (StrategyType.Support == strategyType)
        {
            icon.spriteName = "ico_support";
            strategyDesc.text = Localization.Localize("LOBBY15");
        }
    }
}
