/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace Vision.DataAccess.DBSchemaInfo
{
    class AdoSchemeModelGenerator
    {
        public AdoSchemeModelGenerator()
        {
        }

  
    }
}
