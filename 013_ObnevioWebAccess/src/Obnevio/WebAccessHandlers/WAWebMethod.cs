/*
 * Parameterless marker attribute that declares no data and no usage limits.
 */
using System;

namespace Obnevio.WebAccessHandlers
{
    public class WAWebMethodAttribute : Attribute
    {
        public WAWebMethodAttribute()
        {
        }
    }
}
