/*
 * Shows an achievement's placeholder item only while the player has not yet unlocked that
 * achievement. Each time the object is enabled it reads the matching flag from the shared player
 * model that GameManager.GetPlayer returns. When the flag is true the object deactivates itself,
 * so that model must already exist.
 */
using UnityEngine;

public class AchievementItem : MonoBehaviour {
    /// <summary>
    /// There is one member per achievement flag on PlayerModel, and the switch below maps each
    /// member to the flag of the same name.
    /// </summary>
    public enum AchivementType {
        步入财富,
        百万富翁,
        千万富翁,
        亿万富翁,
        失去理智,
        天降横财,
        羡慕不来,
        宅男之敌,
        第一型号,
        最强机师
    }
    
    [SerializeField]
    private AchivementType _type;

    /// <summary>
    /// Because the object deactivates itself here, the check runs again only when something
    /// re-enables it.
    /// </summary>
    private void OnEnable() {
        switch (_type) {
            case AchivementType.步入财富:
                gameObject.SetActive(!GameManager.GetPlayer().步入财富);
                break;
            case AchivementType.百万富翁:
                gameObject.SetActive(!GameManager.GetPlayer().百万富翁);
                break;
            case AchivementType.千万富翁:
                gameObject.SetActive(!GameManager.GetPlayer().千万富翁);
                break;
            case AchivementType.亿万富翁:
                gameObject.SetActive(!GameManager.GetPlayer().亿万富翁);
                break;
            case AchivementType.失去理智:
                gameObject.SetActive(!GameManager.GetPlayer().失去理智);
                break;
            case AchivementType.天降横财:
                gameObject.SetActive(!GameManager.GetPlayer().天降横财);
                break;
            case AchivementType.羡慕不来:
                gameObject.SetActive(!GameManager.GetPlayer().羡慕不来);
                break;
            case AchivementType.宅男之敌:
                gameObject.SetActive(!GameManager.GetPlayer().宅男之敌);
                break;
            case AchivementType.第一型号:
                gameObject.SetActive(!GameManager.GetPlayer().第一型号);
                break;
            case AchivementType.最强机师:
                gameObject.SetActive(!GameManager.GetPlayer().最强机师);
                break;
            default:
                // An enum value without a case throws instead of leaving visibility unchanged.
                throw new System.ArgumentOutOfRangeException();
        }
        
    }
}
