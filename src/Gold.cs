/*
 * Keeps the gold balance as a string under the "Gold" PlayerPrefs key, starting at 1000, and shows
 * it in three labels through Conversion.StringUnit. Each change parses the saved value, updates
 * the labels and saves it rounded to a whole number.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gold : MonoBehaviour
{
    /// <summary>
    /// 3d模型显示的金币
    /// </summary>
    public TextMesh gold;

    /// <summary>
    /// 菜单界面显示的金币
    /// </summary>
    public Text menuGold;

    public Text gold2;

    /// <summary>
    /// Other scripts read this count; BigPackage ignores clicks while it is above zero.
    /// </summary>
    [HideInInspector]
    public int popCount;

    private static Gold instance;
    public static Gold Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        UpdateGold();
    }

    /// <summary>
    /// 获得金币
    /// </summary>
    /// <param name="number"></param>
    public void GetGold(float number)
    {
        float old = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        old += number;
        gold.text = "$" + Conversion.StringUnit(old);
        menuGold.text = "$" + Conversion.StringUnit(old);
        gold2.text = Conversion.StringUnit(old);
        PlayerPrefs.SetString("Gold", old.ToString("0"));
    }

    /// <summary>
    /// 减少金币
    /// </summary>
    /// <param name="number"></param>
    public void UseGold(float number)
    {
        float old = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        // rankAddition_DISCOUNT is a percent off the cost; e.g. a cost of 200 with discount 25
        // removes 150.
        float discount = PlayerPrefs.GetFloat("rankAddition_DISCOUNT", 0);
        old -= number * (100 - discount) / 100;
        gold.text = "$" + Conversion.StringUnit(old);
        menuGold.text = "$" + Conversion.StringUnit(old);
        gold2.text = Conversion.StringUnit(old);
        PlayerPrefs.SetString("Gold", old.ToString("0"));
    }

    /// <summary>
    /// 手动更新金币数量
    /// </summary>
    public void UpdateGold()
    {
        float old = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        // A negative balance is clamped to 0 for display and saved as "0".
        if (old < 0)
        {
            old = 0;
            PlayerPrefs.SetString("Gold", "0");
        }
        gold.text = "$" + Conversion.StringUnit(old);
        menuGold.text = "$" + Conversion.StringUnit(old);
        gold2.text = Conversion.StringUnit(old);
    }
}
