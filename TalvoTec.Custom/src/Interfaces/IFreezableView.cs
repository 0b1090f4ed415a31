/*
 * Contract for views that can freeze and later unfreeze their UI.
 */
namespace TalvoTec.Custom.Interfaces;

public interface IFreezableView
{
    void FreezeUI();

    void UnFreezeUI();
}
