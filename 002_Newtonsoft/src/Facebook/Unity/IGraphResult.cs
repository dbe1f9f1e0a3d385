/*
 * Read-only IResult extension that exposes a Graph response as a list of objects and as a Unity
 * texture.
 */
namespace Facebook.Unity
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public interface IGraphResult : IResult
    {
        IList<object> ResultList
        {
            get;
        }

        Texture2D Texture
        {
            get;
        }
    }
}
