using System.Data;

namespace Vision.DataAccess
{
    /// <summary>
    /// Defines an interface for coercing parameters in order to circumvent bugs.
    /// </summary>
    public interface IDbParameterCoercer
    {
        /// <summary>
        /// Attempts to coerce a parameter into a valid state for its provider's semantics.
        /// </summary>
        /// <param name="target">The <see cref="IDbDataParameter"/> to coerce.</param>
        /// <param name="providerDbType">A provider-specific representation of DbType.</param>
        void Coerce(IDbDataParameter target, int providerDbType);
    }

}
