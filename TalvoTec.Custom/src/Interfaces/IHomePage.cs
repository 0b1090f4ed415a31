/*
 * Contract for home pages that refresh their module UI from policy and tutorial status.
 */
namespace TalvoTec.Custom.Interfaces;

public interface IHomePage
{
    void UpdateUIModulesAccordingToPolicy();

    void UpdateUIModulesTutorialStatus();
}
