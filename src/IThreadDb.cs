/*
 * Lets an implementer expose one read-only ClientParams through ThreadClientParams.
 */
namespace Vision.DataAccess
{
    public interface IThreadDb
    {
        Vision.DataAccess.ClientParams ThreadClientParams { get; }
    }

}
