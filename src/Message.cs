using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// A message one architect says to another, waiting for its reply.
    /// </summary>
    [Serializable]
    public class Message
    {
    }
}
