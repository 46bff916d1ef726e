/*
 * Shared base for ranking rows. Awake and Initialize are sealed and call the subclass hooks
 * doAwake and DoInitialize, in a fixed order. Subclasses set m_BaseLayoutName, and the base uses
 * it to address name and level text. The base also owns a character icon child and the background
 * image.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
    public abstract class clQGuiTournamentRankingObjectBase : clQGuiBase
    {
        private const int BGTYPE_NUM = 2;    //背景テクスチャのパターン数

        private clQGuiCharacter m_Chara;

        private TextView m_PlayerNameView;
        private TextView m_PlayerLevelView;

        private ImageView m_BackGroundView; //背景テクスチャのView

        /// <summary>
        /// The prefix for text ids; it must be set in doAwake before SetPlayerInfo is used.
        /// </summary>
        protected string m_BaseLayoutName;    //書き換え用

        protected abstract void doAwake();

        public abstract void DoInitialize();

        protected clQGuiTournamentRankingObjectBase() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

        protected sealed override void Awake()
        {
            // The subclass registers its bundles first, then the character child is added as "ch".
            doAwake();

            m_Chara = new clQGuiCharacter();
            AddChild("ch", m_Chara);
        }

        protected sealed override void Initialize()
        {
            m_PlayerNameView = (TextView)layout.Root.FindViewById("p_name");
            m_PlayerLevelView = (TextView)layout.Root.FindViewById("p_lvtxt");
            m_BackGroundView = (ImageView)layout.Root.FindViewById("base");

            m_Chara.SetDispFavorite(false);
            m_Chara.SetDispCheckbox(false);
            m_Chara.HideRarity();
            m_Chara.HideStatus();

            // The hook runs last, after the shared views are cached and the character icon has its
            // checkbox, favourite, rarity and status hidden.
            DoInitialize();
        }

        public void SetPlayerInfo(string level, string name)
        {
            SetText(m_BaseLayoutName + "_p_name", name);
            SetText(m_BaseLayoutName + "_p_lvtxt", level);
        }

        public void SetCharaLevel(string level)
        {
        }

        public void SetCharaElement(BelratorGlobal.emElement element)
        {
            m_Chara.SetCharaElement(element);
        }

        public void SetCharaElementByNum(int element)
        {
            // Accepts 1 to 4 only; the value goes through byte before the enum cast.
            if (element <= 0 || element >= 5)
            {
                return;
            }

            BelratorGlobal.emElement element1 = (BelratorGlobal.emElement)(byte)element;
            SetCharaElement(element1);
        }

        public void SetCharaTexture(TexUVList uvlist, TexUVData uvdata)
        {
            m_Chara.SetCharaTexture(uvlist, uvdata);
        }

        public void SetCharaTextureById(int charaId)
        {
            m_Chara.SetCharacter(charaId);
        }

        public void SetCharaFrameType(int type)
        {
            m_Chara.SetCharaFrame(type);
        }

        public void SetBaseType(int type, int size)
        {
            // Only types 0 and 1 are accepted. A size of 0 uses no suffix and any other size adds
            // "_s", so type 1 with size 2 gives "tour_rank_base01_s".
            if (type < 0 || type >= BGTYPE_NUM)
            {
                return;
            }

            string s = (size == 0) ? string.Empty : "_s";

            m_BackGroundView.SetTexture(uvMan.GetTexUVList(TextReplace.Instance.AddRegionName("tournament_pack")), uvMan.GetUVData("tour_rank_base0" + type + s));
        }

    }
} //namespace LandeLor
