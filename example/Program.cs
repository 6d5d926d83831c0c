/*
 * Runs the game in a console: points the stub engine's output and scene loader at Scene, builds
 * scene 0, then reads one command a line until input ends. The first word picks a GameController
 * button, and buy and sell first store the project name in the ProjectName intent that the trade
 * buttons read. After each known command, every open dialog is printed with the intent text it
 * would show. An unknown word prints the button list and skips that step.
 */
using System;
using System.Collections.Generic;
using Fs.Framework.Core;
using UnityEngine.SceneManagement;

/// <summary>
/// Console host: does the engine's part for scene 0, then presses one typed button a line and
/// prints what the views would show.
/// </summary>
public static class Program
{
    // The intent that each dialog shows; the game-over dialog shows only its name.
    private static readonly Dictionary<string, string> DialogIntents = new Dictionary<string, string>
    {
        ["NotifyDialog"] = "Notification",
        ["SpecialNotifyDialog"] = "SpecialNotification",
        ["PaymentDialog"] = "PaymentDialog",
        ["DebitDialog"] = "DebitDialog"
    };

    public static void Main()
    {
        // Published values reach the console through this.
        Scene.Output = Console.WriteLine;
        // LoadScene only calls Loader, so Loader must be set before the next line.
        SceneManager.Loader = Scene.Load;
        SceneManager.LoadScene(0);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splits into at most two parts, so a project name after buy or sell keeps its spaces;
            // a blank line falls through to the help text.
            var words = line.Trim().Split(' ', 2);
            // Read anew for each line, because exit builds the scene again with a new controller.
            var controller = Scene.Controller;
            Console.WriteLine($"> {line.Trim()}");
            switch (words[0])
            {
                case "start": controller.StartGame(); break;
                case "visit": controller.Visit(); break;
                case "sleep": controller.Sleep(); break;
                case "lottery": controller.Lottery(); break;
                case "buy":
                    // words[^1] is everything after the first space.
                    IntentManager.SetString("ProjectName", words[^1]);
                    controller.TradeIn();
                    break;
                case "sell":
                    IntentManager.SetString("ProjectName", words[^1]);
                    controller.TradeOut();
                    break;
                case "loan": controller.Loan(); break;
                // The dialog's own button closes it as it confirms.
                case "debit":
                    controller.DebitDialog.SetVisibility(false);
                    controller.Debit();
                    break;
                case "pay":
                    controller.PaymentDialog.SetVisibility(false);
                    controller.Pay();
                    break;
                case "check": controller.CheckEvent(); break;
                case "update": controller.UpdateView(); break;
                case "exit": controller.ExitGame(); break;
                case "achievements":
                    Console.WriteLine("locked achievements: " + string.Join(", ", Scene.OpenAchievements()));
                    break;
                default:
                    Console.WriteLine("buttons: start, visit, sleep, lottery, buy NAME, sell NAME, loan, debit, pay, check, update, exit, achievements");
                    // Skips the dialog printout for an unknown word.
                    continue;
            }

            // Order: notify, payment, debit, game-over, special.
            foreach (var dialog in Scene.Dialogs)
            {
                if (!dialog.gameObject.activeSelf)
                    continue;
                var name = dialog.gameObject.name;
                Console.WriteLine(DialogIntents.TryGetValue(name, out var intent)
                    ? $"[{name}] {IntentManager.GetString(intent)}"
                    : $"[{name}]");
            }
        }
    }
}
