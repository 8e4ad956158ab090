/*
 * Supplies a UI type, the constructor arguments for that type, and initialization of the created
 * UI, in that order.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISupportDynamicActivityUI
    {
        Type GetActivityUIType();

        object[] GetConstructorArguments(Type activityUIType);

        void InitializeActivityUI(IActivityUI activityUI);
    }
}
