/// <summary>
/// Forwards the same sound commands as TalkSubScene to the game's SoundManager, but with no
/// skip-mode check, so play requests always go through. The menu background commands have empty
/// bodies.
/// </summary>
public class TalkLuaBinder
{
    private LandeLor.Game.SoundManager SoundManager
    {
        get
        {
            return LandeLor.Game.GameManager.Instance.SoundManager;
        }
    }

    public void bgm_on(string name, bool loop)
    {
        LandeLor.Game.SoundManager.eBGMID result;
        // A name that is not an eBGMID member is ignored without error.
        if (Subst.Enum.TryParse(name, out result))
        {
            SoundManager.PlayBGM(result, loop, 0f);
        }
    }

    public void bgm_off()
    {
        SoundManager.StopBGM(0f);
    }

    public void se_on(string name, bool loop)
    {
        LandeLor.Game.SoundManager.eSoundID result;
        if (Subst.Enum.TryParse(name, out result))
        {
            SoundManager.PlaySE(result, loop);
        }
    }

    public void se_off(string name)
    {
        LandeLor.Game.SoundManager.eSoundID result;
        if (Subst.Enum.TryParse(name, out result))
        {
            SoundManager.StopSE(result);
        }
    }

    public void jin_on(string name, bool loop)
    {
        LandeLor.Game.SoundManager.eJingleID result;
        if (Subst.Enum.TryParse(name, out result))
        {
            SoundManager.PlayJingle(result, loop);
        }
    }

    public void jin_off()
    {
        SoundManager.StopJingle();
    }

    /// <summary>
    /// Accepts the command but does nothing.
    /// </summary>
    public void bg_on(int name)
    {
    }

    public void bg_off(string bd_id)
    {
    }
}
