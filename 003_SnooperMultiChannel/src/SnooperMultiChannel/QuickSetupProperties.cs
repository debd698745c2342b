/*
 * Empty class with only a parameterless constructor; it holds no state.
 */
namespace SnooperMultiChannel
{
    class QuickSetupProperties
    {
        public QuickSetupProperties()
        {
        }
    }
}
