/*
 * Bit flags; AUTOMATIC is 0, so MANUAL_MAPPING with MANUAL_LAUNCH gives 3.
 */
using System;

namespace Assets.StrangeIoC.scripts.strange.extensions.context.api
{
    [Flags]
    public enum ContextStartupFlags
    {
        AUTOMATIC = 0x0000,
        MANUAL_MAPPING = 0x0001,
        MANUAL_LAUNCH = 0x0002
    }
}
