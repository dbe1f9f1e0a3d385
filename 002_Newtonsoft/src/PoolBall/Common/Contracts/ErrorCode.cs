/*
 * Error codes stored as a short and numbered 1 to 4; zero has no name.
 */
namespace PoolBall.Common.Contracts
{
    public enum ErrorCode : short
    {
        ArgumentInvalid   = 1,

        OperationInvalid  = 2,

        ServerError       = 3,

        NotEnoughGold     = 4,
    }
}
