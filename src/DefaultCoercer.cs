/*
 * Supplies one shared coercer whose Coerce leaves every parameter unchanged, whatever the provider
 * type.
 */
namespace Vision.DataAccess
{
    internal class DefaultCoercer : IDbParameterCoercer
    {
        public static readonly DefaultCoercer Instance = new DefaultCoercer();

        public void Coerce(System.Data.IDbDataParameter target, int providerDbType)
        {
        }
    }
}
