/*
 * A map area button that owns one clQGuiCommonAreaBase child, created and added under the name
 * "area" in Awake. It passes its clear mark, new mark, name texture and lock display calls on to
 * that child. The lock flag takes effect only when In() runs, so SetLocked has to be called before
 * In.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    public class clQGuiCommonArea : clQGuiButton
    {
        private clQGuiCommonAreaBase m_area;
        /// <summary>
        /// Read only by In(). Changing it afterwards neither redraws the lock nor touches Enable.
        /// </summary>
        private bool m_isLocked = false;

        public clQGuiCommonArea() 
            : base(PostRenderManager.emGuiLayer.DEFAULT)
        { }

        // ロックされているか確認
        public bool IsLocked
        {
            get
            {
                return m_isLocked;
            }
        }

        protected override void Awake()
        {
            AssetBundleFileInfo f1 = new AssetBundleFileInfo();
            f1.bundle = "Layout_map";
            f1.layout = "map_sw_common_area_anim_layout";
            f1.anim_list.Add("map_sw_common_area_anim_anim");
            f1.pack_list.Add("map_com_pack");
            bundle_file_info_list.Add(f1);

            // Every forwarding method below uses m_area, so none of them can run before Awake has
            // created it.
            m_area = new clQGuiCommonAreaBase();
            AddChild("area", m_area);
        }

        public void SetLocked(bool flag)
        {
            m_isLocked = flag;
        }

        public override void In()
        {
            // Only the locked case writes Enable. A panel that was locked at one In() and unlocked
            // later keeps Enable false unless something else resets it.
            if (m_isLocked)
            {
                SetLockArea();
                this.Enable = false;
            }
            base.In();
        }

        public void DispClearMark(bool flag)
        {
            m_area.DispClearMark(flag);
        }

        public void DispNewMark(bool flag)
        {
            m_area.DispNewMark(flag);
        }

        public void ChangeAreaNameTexture(int MapId, int AreaId)
        {
            m_area.ChangeAreaNameTexture(MapId, AreaId);
        }

        public void SetLockArea()
        {
			m_area.SetLockArea();
        }
    }
}
