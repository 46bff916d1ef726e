/*
 * Drives the invite-code entry popup. Awake loads the invcode layout with its animation and pack,
 * and attaches a clQGuiSousinForm input form as child sousin. The three caption setters look up
 * messages by bank and key and write them into fixed text ids. Every other method forwards to the
 * form: the send and text callbacks, the button label, the entered text and the error text.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    public class clQGuiFriendInviteCode : clQGuiBase
    {
        private InputDelegate m_delegate;
        private clQGuiSousinForm m_Sousin;

        /// <summary>
        /// The layer can be chosen by the caller and defaults to POPUP4.
        /// </summary>
        public clQGuiFriendInviteCode(
            PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP4) : base(layer)
        {
        }

        //****************************************
        // awake.
        //****************************************
        protected override void Awake()
        {
            AssetBundleFileInfo guide = new AssetBundleFileInfo();
            guide.bundle = "Layout_user_fri";
            guide.layout = "user_fri_root_uf_invcode_layout";
            guide.anim_list.Add("user_fri_root_uf_invcode_anim");
            guide.pack_list.Add("user_fri_pack");
            bundle_file_info_list.Add(guide);

            //入力フォーム
            m_Sousin = new clQGuiSousinForm();
            AddChild("sousin", m_Sousin);
        }

        public void SetDelegate(InputDelegate back, InputDelegate send, InputDelegate text)
        {
            // Only the back callback is kept here; send and text go to the input form, which must
            // already exist, so this call works only after Awake.
            m_delegate = back;
            m_Sousin.SetDelegate(send, text);
        }

        public void ChangeText_00(string bank, string key)//codetext1
        {
            // Each caption is looked up through MessageManager from a bank and key, and that text
            // is set on its own label, 00 to 02.
            string txt = LanbeTix.MessageManager.Instance.GetMessage(bank, key);

            SetText("sw_uf_invcode_txt_00", txt);
        }

        public void ChangeText_01(string bank, string key)//codetext2
        {
            string txt = LanbeTix.MessageManager.Instance.GetMessage(bank, key);

            SetText("sw_uf_invcode_txt_01", txt);
        }

        public void ChangeText_02(string bank, string key)//入力要求
        {
            string txt = LanbeTix.MessageManager.Instance.GetMessage(bank, key);

            SetText("sw_uf_invcode_txt_02", txt);
        }

        public void ChangeBtnText(string bank, string key)
        {
            m_Sousin.ChangeBtnText(bank, key);
        }

        public string GetSendText()
        {
            return m_Sousin.GetSendText();
        }

        public void SetSendText(string txt)
        {
            m_Sousin.SetSendText(txt);
        }

        public void SetInviteErrorText(string txt)
        {
            // The error text is assigned to the form's ErrorTxt property and is not set as a label
            // here.
            m_Sousin.ErrorTxt = txt;
        }
    }
}
