namespace Facebook.Unity
{
    /// <summary>
    /// Group create result.
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// The group identifier is returned as a string, not a number.
        /// </summary>
        string GroupId
        {
            get;
        }
    }
}
