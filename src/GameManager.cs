/*
 * Runs the trading game as a singleton that holds the static player model, the per-game project
 * list and a queue of pending notification texts. OnGameReady builds the player from saved
 * achievements and OnGameStart creates the projects. Each NextRound option applies its own cost or
 * random reward and calls ShuffleProject, which advances the round, accrues loan interest, moves
 * project values and checks achievements. Results reach the UI through Publish messages keyed by
 * name and through IntentManager strings. UpdateView republishes the player and project values and
 * saves the model to prefs, and CheckEvent shows queued texts one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fs.Core;
using Fs.Extension;
using Fs.Framework.Core;
using Fs.Framework.UI;
using Fs.Message;
using Fs.Utilities;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameManager : USingleton<GameManager>
{
#region InternalField

        /// <summary>
        /// The field is static so that GetPlayer and GetPlayerMoney work without the instance. It
        /// is null until OnGameReady runs InitPlayer, and it survives the scene reload in
        /// OnGameRestart until the next InitPlayer replaces it.
        /// </summary>
        private static PlayerModel _playerModel;

#endregion

#region PrivateField

    private ProjectConfig _projectConfig;
    /// <summary>
    /// ShuffleProject and CheckAchievement fill this queue, and each CheckEvent call drains one
    /// entry. An entry starting with "S" goes to the special dialog.
    /// </summary>
    public Queue<string> NotifyQueue = new Queue<string>();

#endregion

#region PublicField

    public FsView NotifyDialog;
    public FsView PaymentDialog;
    public FsView DebitDialog;
    public FsView GameOverDialog;
    public FsView SpecialNotifyDialog;

    #endregion

    #region Life

    protected override void Awake()
    {
        base.Awake();
        // The config is loaded from a Resources asset named ProjectConfig. Its starting credit,
        // project properties and event tables drive all the random rolls below.
        _projectConfig = Resources.Load<ProjectConfig>("ProjectConfig");
    }

    private void InitPlayer()
    {
        // Falls back to an empty model when nothing is saved under "Player".
        var record = SaveUtility.LoadJsonFromPrefs<PlayerModel>("Player")??new PlayerModel();
        // Only AchieveCredit, HighestRecord and the permanent achievement flags carry over from
        // the save. Money, credit, loan, round and projects start fresh, and the per-game 当前 flags
        // keep their defaults, so each special notification can be queued once again this game.
        _playerModel = new PlayerModel
        {
            Bonus = 0,
            Credit = _projectConfig.InitialCredit,
            Money = 88888888,

            AchieveCredit = record.AchieveCredit,
            HighestRecord = record.HighestRecord,
            ProjectData = new List<ProjectData>(),
            
            步入财富 = record.步入财富,
            百万富翁 = record.百万富翁,
            千万富翁 = record.千万富翁,
            亿万富翁 = record.亿万富翁,
            失去理智 = record.失去理智,
            天降横财 = record.天降横财,
            羡慕不来 = record.羡慕不来,
            宅男之敌 = record.宅男之敌,
            第一型号 = record.第一型号,
            最强机师 = record.最强机师
        };
        
        // HighestRecord is also stored in IntentManager so a view can read it outside the message
        // system.
        IntentManager.SetInt("HighestRecord",_playerModel.HighestRecord);
    }

    private void InitProjects()
    {
        foreach (var projectProperty in _projectConfig.ProjectProperties)
        {
            // The initial value is a random pick between the two InitialValue bounds, truncated to
            // int.
            int initValue = (int) Random.Range(projectProperty.InitialValue[0], projectProperty.InitialValue[1]);
            ProjectData initialData = new ProjectData
            {
                Name = projectProperty.Name,
                Status = StatusType.Remain,
                Holding = 0,
                CanSell = true,
                CanBuy = true,
                MaxValue = projectProperty.MaxValue,
                Value = initValue,
                ProjectProperty = projectProperty
            };

            _playerModel.ProjectData.Add(initialData);

            // Published under the project's own name, so the view bound to that name receives its
            // starting data.
            this.Publish(projectProperty.Name,initialData);
        }
        
    }

    /// <summary>
    /// Only one loan may be open at a time. With an outstanding Loan the payment dialog is shown;
    /// otherwise the debit dialog offers credit points times 1000.
    /// </summary>
    public void ShowLoanDialog()
    {
        if (_playerModel.Loan> 0)
        {
            IntentManager.SetString("PaymentDialog",$"当前贷款:{_playerModel.Loan} \n产生利息:{_playerModel.Interest} \n必须还清款项之后才能进行下 一次信用贷款！ \n是否立刻还款？");
            PaymentDialog.SetVisibility(true);
        }
        else
        {
            IntentManager.SetString("DebitDialog",
                $"当前信用点数:{_playerModel.Credit+_playerModel.Bonus+_playerModel.AchieveCredit} 贷款数额:{(_playerModel.Credit+_playerModel.Bonus+_playerModel.AchieveCredit)*1000} \n每回合将会产生百分之二的贷 款利息，如不能在时限内还款 则游戏结束，请谨慎操作！");
            DebitDialog.SetVisibility(true);

        }
        
    }
    /// <summary>
    /// Adds credit points times 1000 to both Money and Loan and starts a 24-round deadline. For
    /// example, Credit 50, Bonus 0 and AchieveCredit 20 give 70000. This method is reached through
    /// the debit dialog, which ShowLoanDialog opens only when Loan is zero.
    /// </summary>
    public void MakeDebit()
    {
        _playerModel.Money += (_playerModel.Credit+_playerModel.Bonus+_playerModel.AchieveCredit) * 1000;
        _playerModel.Loan += (_playerModel.Credit+_playerModel.Bonus+_playerModel.AchieveCredit) * 1000;
        _playerModel.ReturnTime = 24;
        UpdateView();
    }

    /// <summary>
    /// Repays Loan plus accrued Interest in full or not at all. Resetting Loan to 0 stops
    /// ShuffleProject's interest and countdown, and the zeroed fields show as "--" in the view.
    /// </summary>
    public void PayDebit()
    {
        if (_playerModel.Money >= _playerModel.Loan + _playerModel.Interest)
        {
            _playerModel.Money -= _playerModel.Loan + _playerModel.Interest;
            _playerModel.Loan = 0;
            _playerModel.Interest = 0;
            _playerModel.ReturnTime = 0;
            UpdateView();
        }
        else
        {
            this.Publish("Toast", "资金不足");
        }
        
    }
    public void CheckEvent()
    {
        if (NotifyQueue.Count > 0)
        {
            var content = NotifyQueue.Dequeue();
            // An "S" prefix marks entries for the special dialog, and the marker is stripped
            // before display.
            if (content.StartsWith("S"))
            {
                content = content.Remove(0,1);
                IntentManager.SetString("SpecialNotification",content);
                    
                // Hiding before showing makes the show step run again even when the dialog is
                // still open from the previous entry.
                SpecialNotifyDialog.SetVisibility(false);
                SpecialNotifyDialog.SetVisibility(true);
            }
            else
            {
                IntentManager.SetString("Notification", content);
                    
                NotifyDialog.SetVisibility(false);
                NotifyDialog.SetVisibility(true);
            }
            
        }
        else
        {
            // With the queue empty, both dialogs close and the notification sequence ends.
            SpecialNotifyDialog.SetVisibility(false);
            NotifyDialog.SetVisibility(false);
        }
    }
    #endregion
    private void SaveData()
    {
        // The whole model is written, but InitPlayer reads back only the achievements,
        // AchieveCredit and HighestRecord.
        SaveUtility.SaveJsonToPrefs("Player",_playerModel);
    }
    #region UpdateView

    public void UpdateView()
    {
        // The displayed Credit excludes Bonus, while CreditPoint is the full sum that sets the
        // loan size.
        this.Publish("Credit",_playerModel.Credit+_playerModel.AchieveCredit);
        this.Publish("Bonus",_playerModel.Bonus);
        this.Publish("CreditPoint",_playerModel.Credit+_playerModel.Bonus+_playerModel.AchieveCredit);
        this.Publish("Money",_playerModel.Money);
        this.Publish("Round",_playerModel.Round);
        // Zero values publish "--" instead of a number, so having no loan shows blank fields.
        this.Publish("Loan", _playerModel.Loan == 0? "--":_playerModel.Loan.ToString());
        this.Publish("Interest", _playerModel.Interest == 0? "--":_playerModel.Interest.ToString());
        this.Publish("ReturnTime", _playerModel.ReturnTime == 0? "--":_playerModel.ReturnTime.ToString());

        _playerModel.ProjectData.ForEach(p=>{this.Publish(p.Name, p);});
        
        // Every view refresh also saves, so achievements unlocked since the last refresh are
        // persisted at this point.
        SaveData();
    }

    #endregion

    #region NextRound

    /// <summary>
    /// An unaffordable Visit or Lottery publishes a toast and returns before the round advances.
    /// </summary>
    public void NextRound(OptionType type)
    {
        switch (type)
        {
            case OptionType.Visit:
            {
                if (_playerModel.Money < 	200)
                {
                    this.Publish("Toast","持有资金不足");
                    return;
                }
                else
                {
                    _playerModel.Money -= 	200;
                    UpdateView();
                }
                
                // One roll in [0,1] picks one of three configured events by cumulative chance.
                // With Chance values 0.3 and 0.5, rolls up to 0.3 pick the first event, rolls up
                // to 0.8 pick the second, and the rest pick the third.
                var chance = Random.Range(0f, 1f);

                var event1 = _projectConfig.GameEvent.VisitEvent[0];
                var event2 = _projectConfig.GameEvent.VisitEvent[1];
                var event3 = _projectConfig.GameEvent.VisitEvent[2];
                
                if (chance <= event1.Chance)
                {
                    IntentManager.SetString("Notification", event1.Content);
                    _playerModel.Credit += event1.Credit;
                }
                else if(chance>event1.Chance && chance<=event1.Chance+event2.Chance)
                {
                    IntentManager.SetString("Notification", event2.Content);
                }
                else if(chance>event1.Chance+event2.Chance)
                {
                    IntentManager.SetString("Notification",event3.Content);
                    _playerModel.Money += event3.Income;
                }
                NotifyDialog.SetVisibility(true);
                ShuffleProject();
                break;
            }
            case OptionType.Sleep:
            {
                ShuffleProject();
                // Random.Range with int bounds excludes the upper bound, so each roll is 1 to 100
                // and hits 1% of the time. The second roll happens only when the first misses.
                if (Random.Range(1, 101) ==1)
                {
                    IntentManager.SetString("Notification", "★昨天居然梦到财神爷握着你\n的手，会有什么好事呢？\n持有资金+100000");
                    _playerModel.Money += 100000;
                    NotifyDialog.SetVisibility(true);
                    // These early returns skip the UpdateView and CheckEvent calls below.
                    return;
                }
                if (Random.Range(1, 101) ==2)
                {
                    IntentManager.SetString("Notification", "★睡觉不盖被，亲人两行泪！\n一场突入起来的感冒让你在医\n院里整整呆了一个星期！\n持有资金-10000");
                    _playerModel.Money -= 10000;
                    // Money is floored at zero rather than going negative.
                    if (_playerModel.Money<0)
                    {
                        _playerModel.Money = 0;
                    }
                    NotifyDialog.SetVisibility(true);
                    return;
                }
                // Without a dream event, the view refreshes and the first notification queued this
                // round, if any, is shown.
                UpdateView();
                CheckEvent();
                break;
            }

            case OptionType.Lottery:
            {
                if (_playerModel.Money < 	100)
                {
                    this.Publish("Toast","持有资金不足");
                    return;
                }
                else
                {
                    _playerModel.Money -= 100;
                    UpdateView();
                }
                
                var chance = Random.Range(0f, 1f);

                var event1 = _projectConfig.GameEvent.LotteryEvent[0];
                var event2 = _projectConfig.GameEvent.LotteryEvent[1];
                var event3 = _projectConfig.GameEvent.LotteryEvent[2];
                
                if (chance <= event1.Chance)
                {
                    IntentManager.SetString("Notification", event1.Content);
                    NotifyDialog.SetVisibility(true);
                    _playerModel.Money += event1.Income;
                }
                else if(chance>event1.Chance && chance<=event1.Chance+event2.Chance)
                {
                    // The 天降横财 achievement and its 10 AchieveCredit are granted only on the first
                    // win of this event ever, because the flag is persisted.
                    if (!_playerModel.天降横财)
                    {
                        _playerModel.天降横财 = true;
                        _playerModel.AchieveCredit += 10;
                    }
                    IntentManager.SetString("Notification", event2.Content);
                    _playerModel.Money += event2.Income;
                }
                else
                {
                    IntentManager.SetString("Notification",event3.Content);
                }
                NotifyDialog.SetVisibility(true);
                ShuffleProject();
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
        
    }
    /// <summary>
    /// Awards each achievement once ever through persistent flags, adding 10 AchieveCredit per
    /// award. The four project-based achievements also have a per-game 当前 flag, so their
    /// notification is queued once per game, including in later games once the achievement is
    /// owned. ShuffleProject calls this once per project each round, and Trade calls it after a
    /// sale.
    /// </summary>
    private void CheckAchievement()
    {
        //是否最终成就
        if (_playerModel.Round == 100)
        {
            // At round 100 the final Money becomes the new HighestRecord only if it beats the
            // saved one.
            _playerModel.HighestRecord = _playerModel.Money > _playerModel.HighestRecord
                ? _playerModel.Money
                : _playerModel.HighestRecord;
            IntentManager.SetInt("HighestRecord",_playerModel.HighestRecord);
        }
        
        // The money achievements are independent checks, so one jump can unlock several. Reaching
        // 1200000 in one step grants both 步入财富 and 百万富翁 and adds 20.
        if (_playerModel.Round < 100)
        {
            if (!_playerModel.失去理智 && _playerModel.GetProject("虚拟主播").Holding >=50)
            {
                _playerModel.失去理智 = true;
                _playerModel.AchieveCredit += 10;
            }
            //是否资金阶段成就
            if (!_playerModel.步入财富 && _playerModel.Money>=	500000)
            {
                _playerModel.步入财富 = true;
                _playerModel.AchieveCredit += 10;
            }
            if (!_playerModel.百万富翁 && _playerModel.Money>=	1000000)
            {
                _playerModel.百万富翁 = true;
                _playerModel.AchieveCredit += 10;
            }
            if (!_playerModel.千万富翁 && _playerModel.Money>=	10000000)
            {
                _playerModel.千万富翁 = true;
                _playerModel.AchieveCredit += 10;
            }
            if (!_playerModel.亿万富翁 && _playerModel.Money>=	100000000)
            {
                _playerModel.亿万富翁 = true;
                _playerModel.AchieveCredit += 10;
            }
        }

        // Entries for 羡慕不来 and 宅男之敌 are prefixed "S" and go to the special dialog, while 第一型号 and
        // 最强机师 go to the normal one.
        if (_playerModel.GetProject("网红制造").Value>=30000 && _playerModel.GetProject("网红制造").Holding>=60 && _playerModel.GetProject("短视频自媒体").Holding>=15)
        {
            if (!_playerModel.羡慕不来)
            {
                _playerModel.羡慕不来 = true;
                _playerModel.当前羡慕不来 = true;
                _playerModel.AchieveCredit += 10;
                NotifyQueue.Enqueue("S"+_projectConfig.GameEvent.羡慕不来);
            }
            else
            {
                // When the achievement is already owned from an earlier game, no credit is added;
                // only this game's notification is queued.
                if (!_playerModel.当前羡慕不来)
                {
                    _playerModel.当前羡慕不来 = true;
                    NotifyQueue.Enqueue("S" +_projectConfig.GameEvent.羡慕不来);
                }
            }
        }
        if (_playerModel.GetProject("假面骑装").Holding>=50 && _playerModel.GetProject("假面骑装").Value>= 700000)
        {
            if (!_playerModel.第一型号)
            {
                _playerModel.第一型号 = true;
                _playerModel.当前第一型号 = true;
                _playerModel.AchieveCredit += 10;
                NotifyQueue.Enqueue(_projectConfig.GameEvent.第一型号);
            }
            else
            {
                if (!_playerModel.当前第一型号)
                {
                    _playerModel.当前第一型号 = true;
                    NotifyQueue.Enqueue( _projectConfig.GameEvent.第一型号);
                }
            }
        }

        if (_playerModel.GetProject("虚拟主播").Value>=20000 && _playerModel.GetProject("虚拟主播").Holding>=70)
        {
            if (!_playerModel.宅男之敌)
            {
                _playerModel.宅男之敌 = true;
                _playerModel.当前宅男之敌 = true;
                _playerModel.AchieveCredit += 10;
                NotifyQueue.Enqueue("S"+_projectConfig.GameEvent.宅男之敌);
            }
            else
            {
                if (!_playerModel.当前宅男之敌)
                {
                    _playerModel.当前宅男之敌 = true;
                    NotifyQueue.Enqueue( "S"+_projectConfig.GameEvent.宅男之敌);
                }
            }
        }

        if (_playerModel.GetProject("地球防卫").Holding>=	50 && _playerModel.GetProject("地球防卫").Value>=2000000)
        {
            if (!_playerModel.最强机师)
            {
                _playerModel.最强机师 = true;
                _playerModel.当前最强机师 = true;
                _playerModel.AchieveCredit += 10;
                NotifyQueue.Enqueue(_projectConfig.GameEvent.最强机师);
            }
            else
            {
                if (!_playerModel.当前最强机师)
                {
                    _playerModel.当前最强机师 = true;
                    NotifyQueue.Enqueue(_projectConfig.GameEvent.最强机师);
                }
            }
        }
    }

    /// <summary>
    /// Advances one round. An open loan accrues 2% of Loan in integer arithmetic (70000 adds 1400)
    /// and counts ReturnTime down. At zero the loan is repaid automatically when Money covers Loan
    /// plus Interest; otherwise the game ends. Each project's value then moves by events or a
    /// random percentage and is clamped to the range 0 to MaxValue.
    /// </summary>
    private void ShuffleProject()
    {
        _playerModel.Round++;


        if (_playerModel.Loan > 0)
        {
            _playerModel.Interest += _playerModel.Loan * 2 / 100;
            _playerModel.ReturnTime--;
            
            if (_playerModel.ReturnTime == 0)
            {
                if(_playerModel.Money >= _playerModel.Loan + _playerModel.Interest)
                {
                    PayDebit();
                    // Queued after PayDebit, whose UpdateView has already saved the cleared loan.
                    NotifyQueue.Enqueue("上一次信用贷款的归还期限已\n到，为了保持群友之间的信任\n你急忙还清了贷款！");
                }
                else
                {
                    // Pending notifications are dropped and the round stops here, leaving credit
                    // and projects unchanged behind the game-over dialog.
                    NotifyQueue.Clear();
                    GameOverDialog.SetVisibility(true);
                    return;
                }
            }
            else if (_playerModel.ReturnTime ==1)
            {
                // One round before the deadline, a warning is queued.
                NotifyQueue.Enqueue("请及时还清贷款！ 否则后果十分严重！");
            }
        }
        
        //信用值自然增长
        if(_playerModel.Credit+_playerModel.Bonus<999)
            _playerModel.Credit++;

        // Credit has just grown by one unless Credit plus Bonus had reached 999. Each project is
        // now updated in turn.
        _playerModel.ProjectData.ForEach(p =>
        {
            bool bigRise = false;
            bool bigFall = false;
            bool special = false;

            // Event rolls apply only to projects the player holds at least one share of.
            if (p.Holding >= 1)
            {
                // The special event is rolled first. The name picks which configured text and
                // Ratio apply; a name without a case gets Rise status with no value change.
                if (p.ProjectProperty.SpecialChance >0 && p.ProjectProperty.SpecialChance >= Random.Range(0f,1f))
                {
                    special = true;
                    Debug.Log("发生特殊事件 "+p.Name);
                    p.Status = StatusType.Rise;

                    switch (p.Name)
                    {
                        case "短视频自媒体":
                            NotifyQueue.Enqueue(p.Name+"\n"+_projectConfig.GameEvent.TikTokEvent.Content);
                            p.Value += (int)(p.Value * _projectConfig.GameEvent.TikTokEvent.Ratio);
                            break;
                        case "网红制造":
                            NotifyQueue.Enqueue(p.Name+"\n"+_projectConfig.GameEvent.RedPeopleEvent.Content);
                            p.Value += (int)(p.Value * _projectConfig.GameEvent.RedPeopleEvent.Ratio);
                            break;
                        case "虚拟主播":
                            NotifyQueue.Enqueue(p.Name+"\n"+_projectConfig.GameEvent.VirtualStreamer.Content);
                            p.Value += (int)(p.Value * _projectConfig.GameEvent.VirtualStreamer.Ratio);
                            break;
                        case "假面骑装":
                            NotifyQueue.Enqueue(p.Name+"\n"+_projectConfig.GameEvent.MaskKnight.Content);
                            p.Value += (int)(p.Value * _projectConfig.GameEvent.MaskKnight.Ratio);
                            break;
                        case "地球防卫":
                            NotifyQueue.Enqueue(p.Name+"\n"+_projectConfig.GameEvent.EarthDefend.Content);
                            p.Value += (int)(p.Value * _projectConfig.GameEvent.EarthDefend.Ratio);
                            break;
                    }
                }
                else
                {
                    // Only the first positive chance among DividendChance, BigRiseChance and
                    // BigFallChance is rolled, so a project configured with a dividend never gets
                    // a big rise or fall here.
                    if (p.ProjectProperty.DividendChance > 0)
                    {
                        if (Random.Range(0f, 1f) <= p.ProjectProperty.DividendChance)
                        {
                            Debug.Log($"项目{p.Name}获得分红{p.Value * p.Holding / 100}");
                            // The dividend is Value times Holding divided by 100 in integer
                            // arithmetic, so a value of 3000 with 20 shares pays 600. It sets no
                            // flag, so the ordinary move below still applies.
                            _playerModel.Money += p.Value * p.Holding / 100;

                            NotifyQueue.Enqueue(p.Name+"\n"+_projectConfig.GameEvent.ProfitEvent.Content+"\n持有资金+"+p.Value * p.Holding / 100);
                        }
                    }
                    else if (p.ProjectProperty.BigRiseChance > 0)
                    {
                        bigRise = Random.Range(0f, 1f) <= p.ProjectProperty.BigRiseChance;

                        if (bigRise)
                        {
                            p.Status = StatusType.Rise;

                            Debug.Log(
                                $"项目{p.Name}价值大涨 | 价值 {p.Value * _projectConfig.GameEvent.BigRiseEvent.Ratio} | 极限价值 {p.ProjectProperty.MaxValue}");
                            // Value changes by the configured Ratio, truncated to int.
                            p.Value += (int) (p.Value * _projectConfig.GameEvent.BigRiseEvent.Ratio);
                            NotifyQueue.Enqueue(p.Name+"\n"+_projectConfig.GameEvent.BigRiseEvent.Content);
                        }
                    }
                    else if (p.ProjectProperty.BigFallChance > 0)
                    {
                        bigFall = Random.Range(0f, 1f) <= p.ProjectProperty.BigFallChance;

                        if (bigFall)
                        {
                            p.Status = StatusType.Fall;

                            Debug.Log(
                                $"项目{p.Name}价值大跌20% | 价值 {p.Value * _projectConfig.GameEvent.BigFallEvent.Ratio} | 极限价值 {p.ProjectProperty.MaxValue}");
                            p.Value += (int) (p.Value * _projectConfig.GameEvent.BigFallEvent.Ratio);
                            NotifyQueue.Enqueue(p.Name+"\n"+_projectConfig.GameEvent.BigFallEvent.Content);
                        }
                    }
                }

                p.Value = Mathf.Clamp(p.Value, 0, p.ProjectProperty.MaxValue);
            }

            // Runs once per project inside the loop, right after that project's event update.
            CheckAchievement();

            // The new round lifts the per-round trade locks that Trade sets.
            p.CanSell = true;
            p.CanBuy = true;

            // Projects that had a special event, big rise or big fall skip the ordinary move this
            // round.
            if (bigFall || bigRise || special)
                return;

            // An integer roll from 1 to 100 is compared against percentages built from Chance.
            int chance = Random.Range(1, 101);
            // Each Chance entry is cast to int before being scaled by 10, so an entry of 4 covers
            // 40 of the 100 rolls. Any roll above the rise and remain shares means a fall.
            int risePercent = (int) p.ProjectProperty.Chance[0] * 10;
            int remainPercent = (int) p.ProjectProperty.Chance[1] * 10;

            //升
            if (chance <= risePercent)
                p.Status = StatusType.Rise;
            //不变
            else if (chance > risePercent && chance <= risePercent + remainPercent)
                p.Status = StatusType.Remain;
            //降
            else
                p.Status = StatusType.Fall;

            // Held projects move by a random percent between the two Amplitude bounds, while
            // unheld ones move by 1%.
            int amplitude = p.Holding >= 1
                ? (int) Random.Range(p.ProjectProperty.Amplitude[0], p.ProjectProperty.Amplitude[1])
                : 1;

            switch (p.Status)
            {
                case StatusType.Rise:
                    // The percentage uses integer arithmetic: 1000 with amplitude 5 becomes 1050,
                    // but 50 with amplitude 1 stays 50 because 50*1/100 is 0.
                    p.Value += p.Value * amplitude / 100;
                    break;
                case StatusType.Fall:
                    p.Value -= p.Value * amplitude / 100;
                    break;
                case StatusType.Remain:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            p.Value = Mathf.Clamp(p.Value, 0, p.ProjectProperty.MaxValue);
        });
    }

    #endregion

    #region Trade

    

    /// <summary>
    /// Acts on the project whose name a view stored in IntentManager under "ProjectName", and buys
    /// or sells a single share per call. Buying blocks selling, and selling blocks buying, until
    /// ShuffleProject's next round.
    /// </summary>
    public void Trade(TradeType type)
    {
        IntentManager.GetInt("ProjectValue");
        var projectName = IntentManager.GetString("ProjectName");

        var playerProject = _playerModel.GetProject(projectName);
        
        switch (type)
        {
            case TradeType.Buy:
            {
                if (playerProject.CanBuy)
                {
                    // Holding is capped at 90 shares.
                    if (playerProject.Holding >= 90)
                    {
                        this.Publish("Toast","已最大占有");
                        return;
                    }
                    
                    if (_playerModel.Money >= playerProject.Value)
                    {
                        playerProject.CanSell = false;
                    
                        var old = playerProject.Value;
                        // The share costs the old Value, and then Value rises by 1% rounded up, so
                        // Value 250 costs 250 and becomes 253.
                        playerProject.Value += Mathf.CeilToInt(old / 100f);

                        playerProject.Value = Mathf.Clamp(playerProject.Value,0,playerProject.MaxValue);
                        playerProject.Holding += 1;

                        _playerModel.Money -= old;
                    
                        Debug.Log($"{projectName}当前价值{playerProject.Value} | 持有份额{playerProject.Holding} | 持有资金{_playerModel.Money}");
                    }
                    else
                    {
                        this.Publish("Toast","持有资金不足");
                    }
                }
                else
                {
                    this.Publish("Toast","下回合才能买入");
                }
                
                break;
            }
            case TradeType.Sell:
            {
                if (playerProject.CanSell)
                {
                    if (playerProject.Holding > 0)
                    {
                        Debug.Log("执行卖出份额操作");
                        playerProject.CanBuy = false;
                
                        var output = playerProject.Value;
                        // The proceeds are the value before the drop, and the drop is 1% with
                        // integer truncation, so 250 pays 250 and leaves 248.
                        playerProject.Value -= output / 100;
                        playerProject.Holding -= 1;

                        _playerModel.Money += output ;
                        
                        // A sale can push Money past a money threshold, so achievements are
                        // checked right away.
                        CheckAchievement();
                
                        Debug.Log($"{projectName}当前价值{playerProject.Value} | 持有份额{playerProject.Holding} | 持有资金{_playerModel.Money}");
                    }
                    else
                    {
                        this.Publish("Toast","份额不足");
                    }
                }
                else
                {
                    this.Publish("Toast","下回合才能卖出");
                }
                
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
        
        // Published after either branch, including refused trades, so the trade view shows the
        // current holding and value.
        this.Publish("ProjectHolding",playerProject.Holding);
        this.Publish("ProjectValue",playerProject.Value);
        
        UpdateView();
            
    }

    #endregion

    /// <summary>
    /// Clears intent data and the subscriptions for the string, int and ProjectData message types
    /// before reloading scene 0, so views in the new scene subscribe afresh. The static player
    /// model persists until OnGameReady replaces it.
    /// </summary>
    public void OnGameRestart()
    {
        _playerModel.Bonus = 0;
        IntentManager.ClearIntents();
        MessageAggregator<string>.Instance.ClearSubscribes();
        MessageAggregator<int>.Instance.ClearSubscribes();
        MessageAggregator<ProjectData>.Instance.ClearSubscribes();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Loads the player before StartGame can call OnGameStart. Only the credit values are
    /// published, because the projects do not exist yet.
    /// </summary>
    public void OnGameReady()
    {
        InitPlayer();
        this.Publish("Credit", _playerModel.Credit+_playerModel.AchieveCredit);
        this.Publish("Bonus", _playerModel.Bonus);
    }

    /// <summary>
    /// The projects are created here, so the round, trade and view methods need this to have run
    /// first.
    /// </summary>
    public void OnGameStart()
    {
        Debug.Log("游戏开始");
        InitProjects();
        UpdateView();
    }

    public static int GetPlayerMoney()
    {
        return _playerModel.Money;
    }
    /// <summary>
    /// Returns null until OnGameReady has run.
    /// </summary>
    public static PlayerModel GetPlayer()
    {
        return _playerModel;
    }
}
