/*
 * Exposes the date of the app's first recorded launch.
 */
using System;

namespace ColorGarden.Initialization.Service.LaunchDate
{
    public interface ILaunchDateService
    {
        DateTime FirstLaunchDate { get; }
    }
}
