using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fs.Framework.UI;
using Fs.Message;
using UnityEngine;

/// <summary>
/// Scene 0 as the engine would load it: the five dialogs (hidden), the GameController holding them,
/// the achievement panel (closed), and views that show what GameManager publishes.
/// </summary>
public static class Scene
{
    public static GameController Controller;
    public static FsView[] Dialogs;
    public static AchievementItem[] Achievements;

    /// <summary>The last text of each published value, by name.</summary>
    public static Dictionary<string, string> Shown;
    /// <summary>Where the views write each published value; the console host prints there.</summary>
    public static Action<string> Output = _ => { };

    public static void Load(int index)
    {
        // Each view belongs to its scene and shows into that scene's record.
        var shown = Shown = new Dictionary<string, string>();
        void Show(string name, string text)
        {
            shown[name] = text;
            Output($"{name}: {text}");
        }

        foreach (var name in new[] { "Credit", "Bonus", "CreditPoint", "Money", "Round", "ProjectHolding", "ProjectValue" })
            MessageAggregator<int>.Instance.Subscribe(name, value => Show(name, value.ToString()));
        foreach (var name in new[] { "Loan", "Interest", "ReturnTime", "Toast" })
            MessageAggregator<string>.Instance.Subscribe(name, value => Show(name, value));
        foreach (var project in Resources.Load<ProjectConfig>("ProjectConfig").ProjectProperties)
            MessageAggregator<ProjectData>.Instance.Subscribe(project.Name,
                p => Show(p.Name, $"value {p.Value}, holding {p.Holding}, {p.Status}"));

        Controller = new GameObject("GameController").AddComponent<GameController>();
        Controller.NotifyDialog = Dialog("NotifyDialog");
        Controller.PaymentDialog = Dialog("PaymentDialog");
        Controller.DebitDialog = Dialog("DebitDialog");
        Controller.GameOverDialog = Dialog("GameOverDialog");
        Controller.SpecialNotifyDialog = Dialog("SpecialNotifyDialog");
        Dialogs = new[] { Controller.NotifyDialog, Controller.PaymentDialog, Controller.DebitDialog, Controller.GameOverDialog, Controller.SpecialNotifyDialog };

        var type = typeof(AchievementItem).GetField("_type", BindingFlags.Instance | BindingFlags.NonPublic);
        Achievements = Enum.GetValues<AchievementItem.AchivementType>().Select(achievement =>
        {
            var cover = new GameObject(achievement.ToString());
            cover.SetActive(false);
            var item = cover.AddComponent<AchievementItem>();
            type.SetValue(item, achievement);
            return item;
        }).ToArray();

        Controller.gameObject.SendMessage("Start");
    }

    /// <summary>Opens the achievement panel again and gives the badges whose cover shows.</summary>
    public static IEnumerable<string> OpenAchievements()
    {
        foreach (var item in Achievements)
        {
            item.gameObject.SetActive(false);
            item.gameObject.SetActive(true);
        }
        return Achievements.Where(item => item.gameObject.activeSelf).Select(item => item.gameObject.name);
    }

    private static FsView Dialog(string name)
    {
        var dialog = new GameObject(name).AddComponent<FsView>();
        dialog.SetVisibility(false);
        return dialog;
    }
}
