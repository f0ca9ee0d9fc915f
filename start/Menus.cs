using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The menu and the settings (jobs 17 and 21): the menu button with its new-rank dot, the menu's
/// close button, the settings button and close, the sound and vibration toggles. Manual aim (18)
/// and scroll (19) run on what the main scene makes.
/// </summary>
public static partial class Scenes
{
    static partial void WireMenus(Transform canvas)
    {
        Menu3D menu = canvas.Find("Menu3D").GetComponent<Menu3D>();
        Button menuBtn = Btn("menuBtn", canvas, -300, -600, menu.OpenMenu);
        menu.tip.transform.SetParent(menuBtn.transform, false);
        Btn("closeBtn", menu.menu.transform, 300, 500, menu.CloseMenu);

        Setting setting = canvas.Find("Setting").GetComponent<Setting>();
        Wire(canvas.Find("settingBtn").GetComponent<Button>(), setting.OpenSetting);
        Btn("closeBtn", setting.settingPop.transform, 300, 300, setting.CloseSetting);
        Audio_Menu audio = setting.settingPop.GetComponentInChildren<Audio_Menu>(true);
        FillBlanks(audio);
        Wire(audio.GetComponent<Button>(), audio.OnTapticBtn);
        Taptic_Menu taptic = setting.settingPop.GetComponentInChildren<Taptic_Menu>(true);
        FillBlanks(taptic);
        Wire(taptic.GetComponent<Button>(), taptic.OnTapticBtn);
    }
}
