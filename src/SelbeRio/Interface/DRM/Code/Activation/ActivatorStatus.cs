/*
 * The three states an activator can be in.
 */
namespace SelbeRio.Interface.DRM.Code.Activation
{
    public enum ActivatorStatus
    {
        DEMO,
        ACTIVATED,
        ERROR
    }
}
