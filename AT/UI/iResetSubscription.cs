/*
 * Declares a contract for types that can reset their subscription.
 */
namespace AT.UI
{
    public interface iResetSubscription
    {
        void ResetSubscription();
    }
}
