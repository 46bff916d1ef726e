/*
 * Base for rule parts: subclasses must override Awake, and all parts use the DEFAULT layer.
 */
namespace LandeLor
{
	public abstract class clQGuiEventRulePartsBase : clQGuiBase {
		
		protected override abstract void Awake();

        protected clQGuiEventRulePartsBase() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { }
    }
}
