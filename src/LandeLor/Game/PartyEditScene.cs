/*
 * Runs the party editing screen, where the player fills five saved party pages with main cards and
 * their support cards. On entry it fetches every party from the server into the global card box
 * and makes a separate editing copy, and all edits go to that copy. Saving sends the current page
 * to the server and then reloads everything. DoUpdate runs each frame and does one job at a time,
 * in this order: a pending load, save or dialog coroutine, then the auto-fill coroutine, then the
 * Load, Enter and Main steps. Input is read only in those steps after Load, and only while no
 * tutorial coroutine is running.
 */
namespace LandeLor.Game
{
    using Boss;
    using Boss.Quest;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using LandeLor.Core;
    using LandeLor.Game.Menu;

    public class PartyEditScene : LocalSceneBase
    {
        /// <summary>
        /// Fixed deck layout: five pages of four main slots. Each main slot has two support slots.
        /// </summary>
        private const int DECK_NUM = 5;
        /// <summary>
        /// Also bounds the per-slot button loop in DoUpdate, and sets the size of every page built
        /// by DeckInfoAnalyze.CreateEditDeck.
        /// </summary>
        private const int PARTY_CHARA_NUM = 4;
        /// <summary>
        /// Owns the page display and the buttons. GetNowPage on it is the single source of which
        /// deck page every calculation here works on.
        /// </summary>
        private PartyEditGuiControl m_PartyEditGui;
        private clQGuiMenuCaption m_caption;
        /// <summary>
        /// Advanced Load, then Enter, then Main by the update methods. Resume forces it back to
        /// Main.
        /// </summary>
        private enSceneStep m_step;
        /// <summary>
        /// Records which kind of selection scene was opened last. IsSetRemoveButton reads it to
        /// choose between the main-card rule and the support-card rule.
        /// </summary>
        private enEditType m_type;
        /// <summary>
        /// Shared slot for the initial load, the save-then-reload and the error popups. While it is
        /// non-null, DoUpdate only advances it and refreshes the GUI, so no buttons are handled
        /// until it ends.
        /// </summary>
        private IEnumerator m_dataload_func;
        /// <summary>
        /// Auto-fill coroutine from the random button. It runs only when the slot above is empty,
        /// and it blocks input handling in the same way.
        /// </summary>
        private IEnumerator m_autoset_func;
        /// <summary>
        /// Editing copy of all pages, built by DataSetup. Edits reach the server only through
        /// DataSave, and the global card box changes only when the following reload rewrites it.
        /// </summary>
        private Deck[] m_deck;
        /// <summary>
        /// True disables the decide button. Update_Main recomputes it every Main frame.
        /// </summary>
        private bool m_decide_lock;

        /// <summary>
        /// Turns button touch off until Update_Enter, starts the server load immediately and queues
        /// the first tutorial step. The GUI itself becomes ready through Update_Load.
        /// </summary>
        public PartyEditScene(LocalSceneList parent) : base(parent)
        {
            base.SetPermitBtnTouch(false);
            this.m_PartyEditGui = new PartyEditGuiControl();
            this.m_caption = new clQGuiMenuCaption(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4);
            this.m_step = enSceneStep.eStep_Load;
            this.m_caption.Load();
            this.m_caption.SetDelegate(new CaptionDelegate(this));
            base.InitializeCommonGui();
            this.m_dataload_func = this.DataLoad();
            this.CreateTutorialParam();
        }

        /// <summary>
        /// Clears all three slots of every position on the current page of the editing copy, then
        /// asks the server for an automatic party and places each returned card. Out-of-range
        /// positions are skipped, and SupNo 0, 1 and 2 pick the main slot or support slot 0 or 1.
        /// For example, Pos 3 with SupNo 2 fills Cards[2].SupportCard[1]. The global card box is
        /// not touched, so the decide button unlocks only if the result differs from the saved
        /// party.
        /// </summary>
        private IEnumerator AsyncAutoSet()
        {
            int page = this.m_PartyEditGui.GetNowPage();
            GameManager.Instance.LoadingInfo = true;
            foreach (DeckCard card in this.m_deck[page].Cards)
            {
                card.MainCard = null;
                card.SupportCard[0] = null;
                card.SupportCard[1] = null;
            }
            Net.PartyAuto protocol = new Net.PartyAuto();
            protocol.Send();
            while (protocol.IsRun())
            {
                yield return null;
            }
            List<Net.PartyAuto.Response.PosInfo> list = protocol.response_.PosInfoList;
            for (int i = 0; i < list.Count; i++)
            {
                // Server positions are 1-based. Pos 0, or a value above the page length, leaves
                // pos outside the array and the card is dropped.
                int pos = ((int) list[i].Pos) - 1;
                int suport = (int) list[i].SupNo;
                int uid = (int) list[i].UniqueId;
                int id = (int) list[i].MonsterId;
                int atk = (int) list[i].Atk;
                int hp = (int) list[i].Hp;
                int lv = (int) list[i].Level;
                int favorite = (int) list[i].Favorite;
                Card card = new Card();
                CardData data = new CardData();
                data.SetDefaultData(id, 1);
                data.UniqueID = uid;
                data.ID = id;
                data.Lv = lv;
                data.STR = atk;
                data.HP = hp;
                data.Favorite = favorite;
                card.Data = data;
                if ((pos < 0) || (pos >= this.m_deck[page].Cards.Length))
                {
                    continue;
                }
                if (suport == 0)
                {
                    this.m_deck[page].Cards[pos].MainCard = card;
                }
                else if (suport == 1)
                {
                    this.m_deck[page].Cards[pos].SupportCard[0] = card;
                }
                else if (suport == 2)
                {
                    this.m_deck[page].Cards[pos].SupportCard[1] = card;
                }
            }
            // Recomputes the decide lock before redrawing, so the button state matches the new
            // cards on the same frame.
            this.Update_Main();
            this.m_PartyEditGui.UpdatePartyInfo();
            this.m_PartyEditGui.InitPage(page);
            GameManager.Instance.LoadingInfo = false;
            // Advances the tutorial: from step 1 this queues the talk for step 2.
            this.CreateTutorialParam();
        }

        /// <summary>
        /// Puts the popup into the load slot, replacing whatever coroutine was there, so the dialog
        /// blocks all other input until a button is pressed.
        /// </summary>
        public void AwakeErrorDialog(eErrorType type)
        {
            this.m_dataload_func = this.PopupErrorDialog(type, 0);
        }

        /// <summary>
        /// Picks the next tutorial coroutine each time it is called, and is called again after
        /// construction, auto-fill, save and resume. Once tutorial 3 is finished and the first map
        /// is cleared, it queues tutorial 11 and sets step 4. Otherwise steps 0, 1 and 2 each
        /// advance by one and queue sub-parts 0, 2 and 3 of tutorial 10, with only the last marked
        /// final. At step 3 or higher nothing new is queued.
        /// </summary>
        protected override void CreateTutorialParam()
        {
            if (base.GetSaveDataInstance().IsEndTutorial(3) && LanbeTix.Singleton<BelratorGlobal>.Instance.IsMap1Clear)
            {
                this.m_tuto_func = this.AsyncTutorial(11, 0, true);
                this.m_tutorial_step = 4;
            }
            else
            {
                switch (this.m_tutorial_step)
                {
                    case 0:
                        this.m_tutorial_step = 1;
                        this.m_tuto_func = this.AsyncTutorial(10, 0, false);
                        break;

                    case 1:
                        this.m_tutorial_step = 2;
                        this.m_tuto_func = this.AsyncTutorial(10, 2, false);
                        break;

                    case 2:
                        this.m_tutorial_step = 3;
                        this.m_tuto_func = this.AsyncTutorial(10, 3, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Plays one tutorial talk sub-scene and, after it closes, acts on the current tutorial
        /// step. If the tutorial id is already recorded as finished, it yields once and stops
        /// without any follow-up action. Only a final part saves completion, and touch is cut off
        /// while that save runs.
        /// </summary>
        private IEnumerator AsyncTutorial(int id, int sub, bool last)
        {
            if (base.GetSaveDataInstance().IsEndTutorial(id))
            {
                yield return true;
                yield break;
            }
            // The talk runs as a sub-scene under the same parent, and this coroutine waits until
            // that parent has no local scene running.
            base.CreateTalkSubScene(id, sub, this.Parent);
            while (base.IsRunLocalScene(this.Parent))
            {
                yield return null;
            }
            LanbeTix.InputManager.Instance.TouchCutOff = true;
            if (last)
            {
                base.TutorialFnish(id);
                while (base.IsRunTutorialSaveProto())
                {
                    yield return null;
                }
            }
            LanbeTix.InputManager.Instance.TouchCutOff = false;
            // The step was already advanced by CreateTutorialParam before this coroutine was
            // queued. So step 1 here means the first talk just ended, and step 3 means the last
            // one did.
            if (this.m_tutorial_step == 1)
            {
                this.m_PartyEditGui.TriggerRandom();
            }
            else if (this.m_tutorial_step == 2)
            {
                this.m_PartyEditGui.TriggerDecide();
            }
            else if (this.m_tutorial_step == 3)
            {
                base.MetapsTrackTutorialEvent("06_party");
                LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.ForceTrigger(0);
            }
        }

        /// <summary>
        /// Ability cost of one position on the current page, taken from the DeckCard itself. It is
        /// passed to the ability selection scene as the cost already used.
        /// </summary>
        public int CalcAbilityCost(int card)
        {
            int page = this.m_PartyEditGui.GetNowPage();
            return this.m_deck[page].Cards[card].GetAbilityCost();
        }

        /// <summary>
        /// Adds the Cost of every main card on the current page and ignores support cards. For
        /// example, mains of cost 5, 8 and an empty slot give 13.
        /// </summary>
        public int CalcMainCost()
        {
            int page = this.m_PartyEditGui.GetNowPage();
            int cost = 0;
            foreach (DeckCard card in this.m_deck[page].Cards)
            {
                if (card.MainCard != null)
                {
                    cost += card.MainCard.Data.Cost;
                }
            }
            return cost;
        }

        /// <summary>
        /// Slot 0 needs the level in the monster table's m_slot_Lv2 column, and any other slot
        /// needs m_slot_Lv3. For example, Lv 12 against an m_slot_Lv2 of 10 returns true for slot
        /// 0.
        /// </summary>
        public bool CheckAbilityLiberate(CardData info, int slot)
        {
            ExcelDataStructure.stMonsterList data = LanbeTix.Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(info.ID);
            if (slot == 0)
            {
                return (info.Lv >= data.m_slot_Lv2);
            }
            return (info.Lv >= data.m_slot_Lv3);
        }

        /// <summary>
        /// Compares the current page of the editing copy with the saved party in the global card
        /// box, matching cards by UniqueID. Support slots are compared only where the saved
        /// position has a main card. Where the saved main is empty, only a newly added main counts
        /// as a change. Returns true at the first difference.
        /// </summary>
        public bool CheckChangeParty()
        {
            Deck src = LanbeTix.Singleton<BelratorGlobal>.Instance.CardBox.Decks[this.m_PartyEditGui.GetNowPage()];
            Deck dst = this.m_deck[this.m_PartyEditGui.GetNowPage()];
            for (int i = 0; i < src.Cards.Length; i++)
            {
                if (src.Cards[i].MainCard == null)
                {
                    if (dst.Cards[i].MainCard != null)
                    {
                        return true;
                    }
                }
                else
                {
                    if (dst.Cards[i].MainCard == null)
                    {
                        return true;
                    }
                    if (src.Cards[i].MainCard.Data.UniqueID != dst.Cards[i].MainCard.Data.UniqueID)
                    {
                        return true;
                    }
                    for (int j = 0; j < 2; j++)
                    {
                        if (src.Cards[i].SupportCard[j] == null)
                        {
                            if (dst.Cards[i].SupportCard[j] != null)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (dst.Cards[i].SupportCard[j] == null)
                            {
                                return true;
                            }
                            if (src.Cards[i].SupportCard[j].Data.UniqueID != dst.Cards[i].SupportCard[j].Data.UniqueID)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when any position on the current page has a main card. Support cards alone do not
        /// count.
        /// </summary>
        public bool CheckSetParty()
        {
            int page = this.m_PartyEditGui.GetNowPage();
            Deck deck = this.m_deck[page];
            for (int i = 0; i < deck.Cards.Length; i++)
            {
                if (deck.Cards[i].MainCard != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fetches all parties and the deck cost limit, clears every deck in the global card box,
        /// and rebuilds them from the response before making a fresh editing copy. Fps is raised to
        /// 300 while waiting on the server and restored to the default afterwards.
        /// </summary>
        private IEnumerator DataLoad()
        {
            GameManager.Instance.LoadingInfo = true;
            this.Fps = 300;
            Net.PartyFormList protocol = new Net.PartyFormList();
            protocol.Send();
            while (protocol.IsRun())
            {
                yield return null;
            }
            foreach (Deck cards in LanbeTix.Singleton<BelratorGlobal>.Instance.CardBox.Decks)
            {
                foreach (DeckCard dcard in cards.Cards)
                {
                    dcard.MainCard = null;
                    dcard.SupportCard[0] = null;
                    dcard.SupportCard[1] = null;
                }
            }
            // The cost limit stored here becomes MaxCost when a main-card selection scene is
            // opened.
            LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.CostMax = (int) protocol.response_.DeckCost;
            List<Net.PartyFormList.Response.PartyInfo> list = protocol.response_.PartyInfoList;
            foreach (Net.PartyFormList.Response.PartyInfo info in list)
            {
                // Party numbers and positions from the server are 1-based. Unlike AsyncAutoSet,
                // this loop does not range-check them before indexing.
                long party_no = info.No - 1L;
                for (int i = 0; i < info.PosInfoList.Count; i++)
                {
                    int pos = ((int) info.PosInfoList[i].Pos) - 1;
                    int suport = (int) info.PosInfoList[i].SupNo;
                    int uid = (int) info.PosInfoList[i].UniqueId;
                    int id = (int) info.PosInfoList[i].MonsterId;
                    int atk = (int) info.PosInfoList[i].Atk;
                    int hp = (int) info.PosInfoList[i].Hp;
                    int lv = (int) info.PosInfoList[i].Level;
                    int favorite = (int) info.PosInfoList[i].Favorite;
                    Card card = new Card();
                    card.Data = new CardData();
                    card.Data.SetDefaultData(id, lv);
                    card.Data.UniqueID = uid;
                    card.Data.ID = id;
                    card.Data.Lv = lv;
                    card.Data.STR = atk;
                    card.Data.HP = hp;
                    card.Data.Favorite = favorite;
                    // SupNo values other than 0, 1 or 2 fall through the switch and the card is
                    // discarded.
                    switch (suport)
                    {
                        case 0:
                            LanbeTix.Singleton<BelratorGlobal>.Instance.CardBox.Decks[party_no].Cards[pos].MainCard = card;
                            break;
                        case 1:
                            LanbeTix.Singleton<BelratorGlobal>.Instance.CardBox.Decks[party_no].Cards[pos].SupportCard[0] = card;
                            break;
                        case 2:
                            LanbeTix.Singleton<BelratorGlobal>.Instance.CardBox.Decks[party_no].Cards[pos].SupportCard[1] = card;
                            break;
                    }
                }
            }
            // Replaces m_deck with a new copy. Any unsaved edits in the old copy are lost on every
            // reload.
            this.DataSetup();
            // On the first load the step is still Load, so the loading indicator stays on until
            // Update_Enter clears it.
            if (this.m_step == enSceneStep.eStep_Main)
            {
                GameManager.Instance.LoadingInfo = false;
            }
            this.Fps = base.DefaultFps;
        }

        /// <summary>
        /// Sends only the filled slots of the current page as 1-based position and SupNo entries.
        /// For example, a main and support 1 at index 0 become two entries with Pos 1 and SupNo 0
        /// and 1. After the server answers it records this page as the current party and reloads.
        /// </summary>
        private IEnumerator DataSave()
        {
            GameManager.Instance.LoadingInfo = true;
            int edit_page = this.m_PartyEditGui.GetNowPage();
            Net.PartySave protocol = new Net.PartySave();
            protocol.request_.No = edit_page + 1;
            for (int i = 0; i < this.m_deck[edit_page].Cards.Length; i++)
            {
                if (this.m_deck[edit_page].Cards[i].MainCard != null)
                {
                    Net.PartySave.Request.PosInfo info = new Net.PartySave.Request.PosInfo();
                    info.Pos = i + 1;
                    info.SupNo = 0L;
                    info.UniqueId = this.m_deck[edit_page].Cards[i].MainCard.Data.UniqueID;
                    protocol.request_.PosInfoList.Add(info);
                }
                if (this.m_deck[edit_page].Cards[i].SupportCard[0] != null)
                {
                    Net.PartySave.Request.PosInfo info = new Net.PartySave.Request.PosInfo();
                    info.Pos = i + 1;
                    info.SupNo = 1L;
                    info.UniqueId = this.m_deck[edit_page].Cards[i].SupportCard[0].Data.UniqueID;
                    protocol.request_.PosInfoList.Add(info);
                }
                if (this.m_deck[edit_page].Cards[i].SupportCard[1] != null)
                {
                    Net.PartySave.Request.PosInfo info = new Net.PartySave.Request.PosInfo();
                    info.Pos = i + 1;
                    info.SupNo = 2L;
                    info.UniqueId = this.m_deck[edit_page].Cards[i].SupportCard[1].Data.UniqueID;
                    protocol.request_.PosInfoList.Add(info);
                }
            }
            protocol.Send();
            while (protocol.IsRun())
            {
                yield return null;
            }
            LanbeTix.Singleton<clSaveData>.Instance.CurrentPartyNo = this.m_PartyEditGui.GetNowPage() + 1;
            // Replaces the running coroutine in the shared slot with the reload. The final yield
            // below makes MoveNext return true, so DoUpdate keeps this new value instead of
            // clearing the slot.
            this.m_dataload_func = this.DataLoad();
            // Advances the tutorial from step 2 to the final part.
            this.CreateTutorialParam();
            yield return null;
        }

        /// <summary>
        /// Rebuilds the editing copy from the global card box and passes it to the GUI. It must run
        /// after the card box is filled.
        /// </summary>
        private void DataSetup()
        {
            this.m_deck = DeckInfoAnalyze.CreateEditDeck(LanbeTix.Singleton<BelratorGlobal>.Instance.CardBox.Decks);
            this.m_PartyEditGui.SetDeckInfo(this.m_deck);
        }

        /// <summary>
        /// Ready only when the base scene, the party GUI and the caption are all ready.
        /// </summary>
        public override bool IsReady()
        {
            bool ready = base.IsReady();
            ready &= this.m_PartyEditGui.IsReady();
            ready &= this.m_caption.IsReady();
            return ready;
        }

        /// <summary>
        /// Hides both popups, removes this scene from the parent stack and hides its GUI. Nothing
        /// is saved.
        /// </summary>
        public override void Leave()
        {
            base.GetPopupWindow1().Out();
            base.GetPopupWindow2().Out();
            this.Parent.PopScene();
            this.Release();
        }

        /// <summary>
        /// Runs once. It opens the page of the saved current party, stored 1-based, and starts with
        /// decide locked. Update_Main unlocks it only after an edit.
        /// </summary>
        private void Update_Enter()
        {
            GameManager.Instance.LoadingInfo = true;
            int page = LanbeTix.Singleton<clSaveData>.Instance.CurrentPartyNo - 1;
            this.m_PartyEditGui.In();
            this.m_PartyEditGui.InitPage(page);
            this.m_caption.In();
            this.m_PartyEditGui.SetDecideLock(true);
            base.SetPermitBtnTouch(true);
            this.m_step = enSceneStep.eStep_Main;
            GameManager.Instance.LoadingInfo = false;
        }

        /// <summary>
        /// Only reached after the initial load coroutine has finished, because DoUpdate runs that
        /// coroutine first. It waits for every GUI part to be ready before setting the caption
        /// text.
        /// </summary>
        private void Update_Load()
        {
            GameManager.Instance.LoadingInfo = true;
            if (this.IsReady())
            {
                this.m_caption.ChangeText(LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("T_Party", "party_menu_edit"));
                this.m_step = enSceneStep.eStep_Enter;
            }
        }

        /// <summary>
        /// Decide stays locked unless the page both differs from the saved party and has at least
        /// one main card. For example, an unchanged page, or a changed page with every main
        /// cleared, stays locked.
        /// </summary>
        private void Update_Main()
        {
            if (!this.CheckChangeParty() || !this.CheckSetParty())
            {
                this.m_decide_lock = true;
            }
            else
            {
                this.m_decide_lock = false;
            }
            this.m_PartyEditGui.SetDecideLock(this.m_decide_lock);
            // Touch is turned back on here each Main frame, because DoUpdate turns it off at the
            // start of every frame.
            base.SetPermitBtnTouch(true);
        }

        /// <summary>
        /// Deletes the GUI objects. Release and Sleep only hide them.
        /// </summary>
        public override void DoFinalize()
        {
            if (this.m_PartyEditGui != null)
            {
                this.m_PartyEditGui.Delete();
            }
            if (this.m_caption != null)
            {
                this.m_caption.Delete();
            }
        }

        /// <summary>
        /// Touch is disabled first, and each handler that should accept input re-enables it. Only
        /// one of the load slot, the auto-fill coroutine and the step machine runs per frame.
        /// </summary>
        public override void DoUpdate()
        {
            base.DoUpdate();
            base.SetPermitBtnTouch(false);
            if (this.m_dataload_func != null)
            {
                if (!this.m_dataload_func.MoveNext())
                {
                    this.m_dataload_func = null;
                }
                // The GUI keeps animating while a load, save or popup runs, even though no input
                // is read.
                this.m_PartyEditGui.Update();
            }
            else if (this.m_autoset_func != null)
            {
                if (!this.m_autoset_func.MoveNext())
                {
                    this.m_autoset_func = null;
                }
            }
            else
            {
                switch (this.m_step)
                {
                    case enSceneStep.eStep_Load:
                        this.Update_Load();
                        break;

                    case enSceneStep.eStep_Enter:
                        this.Update_Enter();
                        break;

                    case enSceneStep.eStep_Main:
                        // While a tutorial talk is active, the rest of the frame, including input
                        // and the GUI update, is skipped.
                        if (base.m_tuto_func != null)
                        {
                            if (!base.m_tuto_func.MoveNext())
                            {
                                base.m_tuto_func = null;
                            }
                            return;
                        }
                        else
                        {
                            this.Update_Main();
                        }
                        break;

                    case enSceneStep.eStep_Leave:
                        break;

                    case enSceneStep.eStep_Finish:
                        break;
                }
                // Nothing is read during Load. Every later step falls through to input handling,
                // including Leave and Finish, which have no handlers of their own.
                if (this.m_step == enSceneStep.eStep_Load)
                {
                    return;
                }
                LanbeTix.TouchInfo info = LanbeTix.InputManager.Instance.GetTouchInfo(0);
                if (info != null)
                {
                    // A left swipe moves to the next page and a right swipe to the previous one.
                    switch (info.GetSwipeDirection())
                    {
                        case LanbeTix.TouchSwipeDirection.Left:
                            this.m_PartyEditGui.PlayNextPage();
                            break;

                        case LanbeTix.TouchSwipeDirection.Right:
                            this.m_PartyEditGui.PlayPrevPage();
                            break;
                    }
                }
                int page = this.m_PartyEditGui.GetNowPage();
                // Each of the four positions on the current page has a main-detail button, a
                // main-change button, and a detail button and a change button for each support
                // slot.
                for (int i = 0; i < PARTY_CHARA_NUM; i++)
                {
                    // Shows the main card with its ability panel. Each filled support slot
                    // contributes its monster's slot-1 ability id and its monster id to the
                    // matching AddAbility entry of a copy, so the deck's own data is not changed.
                    if (this.m_PartyEditGui.IsPushCharaInfo(i) && (this.m_deck[page].Cards[i].MainCard != null))
                    {
                        GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
                        CardData detailCard = new CardData();
                        CharaDetailScene scene = new CharaDetailScene(this.Parent, true, true);
                        scene.SetShowAbilityPanel(true, page + 1);
                        detailCard.Copy(this.m_deck[page].Cards[i].MainCard.Data);
                        if (this.m_deck[page].Cards[i].SupportCard[0] != null)
                        {
                            int suport_id = this.m_deck[page].Cards[i].SupportCard[0].Data.ID;
                            detailCard.AddAbility[0].AbilityID = (int) LanbeTix.Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(suport_id).m_slot1_ability_id;
                            detailCard.AddAbility[0].MonsterID = suport_id;
                        }
                        if (this.m_deck[page].Cards[i].SupportCard[1] != null)
                        {
                            int suport_id = this.m_deck[page].Cards[i].SupportCard[1].Data.ID;
                            detailCard.AddAbility[1].AbilityID = (int) LanbeTix.Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(suport_id).m_slot1_ability_id;
                            detailCard.AddAbility[1].MonsterID = suport_id;
                        }
                        // The detail scene receives its card through this global field, not
                        // through a constructor argument.
                        LanbeTix.Singleton<BelratorGlobal>.Instance.InfomationCard = detailCard;
                        this.m_type = enEditType.eEdit_None;
                        this.Parent.PushScene(scene);
                    }
                    if (this.m_PartyEditGui.IsPushCharaChange(i))
                    {
                        GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
                        // Opens the main-card list for this position. It passes the editing deck
                        // itself, the current main card, and the cost totals and player limit
                        // needed to check cost there.
                        PartyEditCharaSelectScene selectScene = new PartyEditCharaSelectScene(this.Parent, LandeLor.clQGuiCharaList.ListType.eDeck);
                        this.m_type = enEditType.eEdit_Chara;
                        selectScene.EditDeck = this.m_deck[page];
                        selectScene.EditCard = this.m_deck[page].Cards[i].MainCard;
                        selectScene.EditCost = (this.m_deck[page].Cards[i].MainCard == null) ? 0 : this.m_deck[page].Cards[i].MainCard.Data.Cost;
                        selectScene.DeckIndex = page;
                        selectScene.CardIndex = i;
                        // m_type was set to eEdit_Chara just above, so this uses the main-card
                        // removal rule.
                        selectScene.IsRemove = this.IsSetRemoveButton(i, 0);
                        selectScene.NowSetCost = this.CalcMainCost();
                        selectScene.MaxCost = base.GetGlobal().PlayerInfo.CostMax;
                        this.Parent.PushScene(selectScene);
                    }
                    // Support details are shown without the ability panel.
                    if (this.m_PartyEditGui.IsPushAbilityInfo(i, 0) && (this.m_deck[page].Cards[i].SupportCard[0] != null))
                    {
                        GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
                        CardData detailCard = new CardData();
                        CharaDetailScene detailScene = new CharaDetailScene(this.Parent, true, true);
                        detailScene.SetShowAbilityPanel(false, page + 1);
                        detailCard.Copy(this.m_deck[page].Cards[i].SupportCard[0].Data);
                        LanbeTix.Singleton<BelratorGlobal>.Instance.InfomationCard = detailCard;
                        this.m_type = enEditType.eEdit_None;
                        this.Parent.PushScene(detailScene);
                    }
                    if (this.m_PartyEditGui.IsPushAbilityInfo(i, 1) && (this.m_deck[page].Cards[i].SupportCard[1] != null))
                    {
                        GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
                        CardData detailCard = new CardData();
                        CharaDetailScene detailScene = new CharaDetailScene(this.Parent, true, true);
                        detailScene.SetShowAbilityPanel(false, page + 1);
                        detailCard.Copy(this.m_deck[page].Cards[i].SupportCard[1].Data);
                        LanbeTix.Singleton<BelratorGlobal>.Instance.InfomationCard = detailCard;
                        this.m_type = enEditType.eEdit_None;
                        this.Parent.PushScene(detailScene);
                    }
                    // An OpenLevel of 0 shows the default-ability message. A main below the
                    // monster table's unlock level shows the not-unlocked message with OpenLevel
                    // as the number in the text. Only otherwise does the ability list open,
                    // limited by the main card's Capacity.
                    if (this.m_PartyEditGui.IsPushAbilityChange(i, 0) && (this.m_deck[page].Cards[i].MainCard != null))
                    {
                        if (this.m_deck[page].Cards[i].MainCard.Data.AddAbility[0].OpenLevel == 0)
                        {
                            // The error popup replaces the contents of the load slot, so input
                            // stops until it is dismissed.
                            this.m_dataload_func = this.PopupErrorDialog(eErrorType.eType_Default_Ability, this.m_deck[page].Cards[i].MainCard.Data.AddAbility[0].OpenLevel);
                        }
                        else if (!this.CheckAbilityLiberate(this.m_deck[page].Cards[i].MainCard.Data, 0))
                        {
                            this.m_dataload_func = this.PopupErrorDialog(eErrorType.eType_Not_Libaration, this.m_deck[page].Cards[i].MainCard.Data.AddAbility[0].OpenLevel);
                        }
                        else
                        {
                            GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
                            PartyEditCharaSelectScene selectScene = new PartyEditCharaSelectScene(this.Parent, LandeLor.clQGuiCharaList.ListType.eAbility);
                            this.m_type = enEditType.eEdit_Ability;
                            selectScene.EditDeck = this.m_deck[page];
                            selectScene.EditCard = this.m_deck[page].Cards[i].MainCard;
                            selectScene.DeckIndex = page;
                            selectScene.CardIndex = i;
                            selectScene.AbilityIndex = 0;
                            selectScene.AbilityCost = (this.m_deck[page].Cards[i].SupportCard[0] != null) ? this.m_deck[page].Cards[i].SupportCard[0].Data.Cost : 0;
                            selectScene.IsRemove = this.IsSetRemoveButton(i, 0);
                            selectScene.NowSetCost = this.CalcAbilityCost(i);
                            selectScene.MaxCost = this.m_deck[page].Cards[i].MainCard.Data.Capacity;
                            this.Parent.PushScene(selectScene);
                        }
                    }
                    // Same checks and scene setup as support slot 0, but using slot index 1 and
                    // the m_slot_Lv3 level.
                    if (this.m_PartyEditGui.IsPushAbilityChange(i, 1) && (this.m_deck[page].Cards[i].MainCard != null))
                    {
                        if (this.m_deck[page].Cards[i].MainCard.Data.AddAbility[1].OpenLevel == 0)
                        {
                            this.m_dataload_func = this.PopupErrorDialog(eErrorType.eType_Default_Ability, this.m_deck[page].Cards[i].MainCard.Data.AddAbility[1].OpenLevel);
                        }
                        else if (!this.CheckAbilityLiberate(this.m_deck[page].Cards[i].MainCard.Data, 1))
                        {
                            this.m_dataload_func = this.PopupErrorDialog(eErrorType.eType_Not_Libaration, this.m_deck[page].Cards[i].MainCard.Data.AddAbility[1].OpenLevel);
                        }
                        else
                        {
                            GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
                            PartyEditCharaSelectScene selectScene = new PartyEditCharaSelectScene(this.Parent, LandeLor.clQGuiCharaList.ListType.eAbility);
                            this.m_type = enEditType.eEdit_Ability;
                            selectScene.EditDeck = this.m_deck[page];
                            selectScene.EditCard = this.m_deck[page].Cards[i].MainCard;
                            selectScene.DeckIndex = page;
                            selectScene.CardIndex = i;
                            selectScene.AbilityIndex = 1;
                            selectScene.AbilityCost = (this.m_deck[page].Cards[i].SupportCard[1] != null) ? this.m_deck[page].Cards[i].SupportCard[1].Data.Cost : 0;
                            selectScene.IsRemove = this.IsSetRemoveButton(i, 1);
                            selectScene.NowSetCost = this.CalcAbilityCost(i);
                            selectScene.MaxCost = this.m_deck[page].Cards[i].MainCard.Data.Capacity;
                            this.Parent.PushScene(selectScene);
                            this.m_type = enEditType.eEdit_Ability;
                        }
                    }
                }
                // An empty page gets an error. An unchanged page is ignored. Only a changed page
                // with members starts a save.
                if (this.m_PartyEditGui.IsPushDecide())
                {
                    if (!this.CheckSetParty())
                    {
                        this.m_dataload_func = this.PopupErrorDialog(eErrorType.eType_Party_NoMember, 0);
                    }
                    else if (this.CheckChangeParty())
                    {
                        GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
                        this.m_dataload_func = this.DataSave();
                    }
                }
                // This only starts the coroutine. The clearing and refilling happen in later
                // frames through DoUpdate.
                if (this.m_PartyEditGui.IsPushRandom())
                {
                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
                    this.m_autoset_func = this.AsyncAutoSet();
                }
                if (this.m_PartyEditGui.IsPushPrevButton())
                {
                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
                    this.m_PartyEditGui.PlayPrevPage();
                }
                if (this.m_PartyEditGui.IsPushNextButton())
                {
                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
                    this.m_PartyEditGui.PlayNextPage();
                }
                this.m_PartyEditGui.Update();
            }
        }

        /// <summary>
        /// With unsaved changes, the back key only shows the change warning, which closes without
        /// leaving. Otherwise it leaves at once.
        /// </summary>
        public override void PushBackKey()
        {
            if (this.CheckChangeParty())
            {
                this.AwakeErrorDialog(eErrorType.eType_Change_Party);
            }
            else
            {
                this.Leave();
            }
        }

        /// <summary>
        /// Hides the GUI and caption without deleting them.
        /// </summary>
        public override void Release()
        {
            if (this.m_PartyEditGui != null)
            {
                this.m_PartyEditGui.Out();
            }
            if (this.m_caption != null)
            {
                this.m_caption.Off();
            }
        }

        /// <summary>
        /// Called when a scene pushed on top closes. It returns to Main and redraws the page still
        /// shown, not the saved party page, and does not reload from the server.
        /// </summary>
        public override void Resume()
        {
            this.CreateTutorialParam();
            this.m_step = enSceneStep.eStep_Main;
            this.m_PartyEditGui.InitPage(this.m_PartyEditGui.GetNowPage());
            this.m_PartyEditGui.In();
            this.m_PartyEditGui.UpdatePartyInfo();
            this.m_caption.In();
        }

        public override void Sleep()
        {
            this.m_PartyEditGui.Out();
            this.m_caption.Off();
        }

        /// <summary>
        /// In main-card mode, position 0 on the first page can be removed only if position 1 has a
        /// main. Any other position can be removed when it has a main. In any other mode, removal
        /// depends on whether the given support slot is filled. For example, page 0, position 0,
        /// with position 1 empty returns false.
        /// </summary>
        private bool IsSetRemoveButton(int chara, int index = 0)
        {
            int page = this.m_PartyEditGui.GetNowPage();
            if (this.m_type == enEditType.eEdit_Chara)
            {
                if ((page == 0) && (chara == 0))
                {
                    if (this.m_deck[page].Cards[1].MainCard == null)
                    {
                        return false;
                    }
                    return true;
                }
                return (this.m_deck[page].Cards[chara].MainCard != null);
            }
            return (this.m_deck[page].Cards[chara].SupportCard[index] != null);
        }

        /// <summary>
        /// Looks up all six messages and shows the one at the enum's ordinal, so the order of
        /// eErrorType must match this array. value is filled into the third message only. The popup
        /// stays until its button index becomes non-negative.
        /// </summary>
        private IEnumerator PopupErrorDialog(eErrorType type, int value = 0)
        {
            string[] Message = new string[] { 
                base.GetMessage("T_Party", "party_org_cmn_chr"), base.GetMessage("T_Party", "party_org_cmn_ability"), base.GetMessage("T_Party", "party_org_cmn_slot", new object[] { value }), base.GetMessage("T_Party", "party_org_btn_ctn1"), base.GetMessage("T_Party", "party_org_btn_ctn2"), base.GetMessage("T_Party", "party_org_not_set")
             };
            int input_button = -1;
            base.GetPopupWindow1().SetText(Message[(int) type]);
            base.GetPopupWindow1().In();
            while (input_button < 0)
            {
                // Touch is re-enabled each frame here because DoUpdate turns it off before running
                // this coroutine.
                base.SetPermitBtnTouch(true);
                input_button = base.GetPopupWindow1().GetTouchButton();
                yield return null;
            }
            base.GetPopupWindow1().Out();
        }

        /// <summary>
        /// Hooked to the caption. When its animation ends, the scene leaves without the
        /// unsaved-change check that PushBackKey makes.
        /// </summary>
        public class CaptionDelegate : InputDelegate
        {
            public CaptionDelegate(MainSceneBase parent) : base(parent)
            {
            }

            public override bool AnimeEndFunc(params object[] param)
            {
                PartyEditScene parent = (PartyEditScene) base.ParentScene;
                parent.Leave();
                return false;
            }
        }

        private class DeckInfoAnalyze
        {
            /// <summary>
            /// Builds DECK_NUM pages of PARTY_CHARA_NUM positions. A filled slot gets a new Card
            /// and a new CardData copied from the source, so edits never share those objects with
            /// the global card box. The source must hold at least that many decks and positions.
            /// </summary>
            public static Deck[] CreateEditDeck(Deck[] Source)
            {
                Deck[] ret = new Deck[DECK_NUM];
                for (int deck_no = 0; deck_no < DECK_NUM; deck_no++)
                {
                    ret[deck_no] = new Deck();
                    int max_cards = PARTY_CHARA_NUM;
                    ret[deck_no].Cards = new DeckCard[max_cards];
                    for (int i = 0; i < max_cards; i++)
                    {
                        DeckCard dcard = Source[deck_no].Cards[i];
                        ret[deck_no].Cards[i] = new DeckCard();
                        if (dcard.MainCard != null)
                        {
                            ret[deck_no].Cards[i].MainCard = new Card();
                            ret[deck_no].Cards[i].MainCard.Data = new CardData();
                            ret[deck_no].Cards[i].MainCard.Data.Copy(dcard.MainCard.Data);
                        }
                        for (int j = 0; j < 2; j++)
                        {
                            if (dcard.SupportCard[j] != null)
                            {
                                ret[deck_no].Cards[i].SupportCard[j] = new Card();
                                ret[deck_no].Cards[i].SupportCard[j].Data = new CardData();
                                ret[deck_no].Cards[i].SupportCard[j].Data.Copy(dcard.SupportCard[j].Data);
                            }
                        }
                    }
                }
                return ret;
            }

            public static int GetMonsterListID(Card card)
            {
                return 0;
            }
        }

        /// <summary>
        /// Each value's position selects the message in PopupErrorDialog, so inserting or
        /// reordering values changes the text shown.
        /// </summary>
        public enum eErrorType
        {
            eType_Lack_Chara,
            eType_Default_Ability,
            eType_Not_Libaration,
            eType_Cost_Over,
            eType_Change_Party,
            eType_Party_NoMember
        }

        private enum enEditType
        {
            eEdit_None,
            eEdit_Chara,
            eEdit_Ability
        }

        /// <summary>
        /// DoUpdate acts only in Load, Enter and Main. Leave and Finish reach the input handling
        /// with no step work.
        /// </summary>
        private enum enSceneStep
        {
            eStep_Load,
            eStep_Enter,
            eStep_Main,
            eStep_Leave,
            eStep_Finish
        }
    }
}
