/*
 * Declares ImageResizeOption, an enumeration of four named image resize modes.
 */
namespace MVCWeb.Helpers
{
    public enum ImageResizeOption { NoResize, FixedWidthHeight, MaintainAspectWidth, MaintainAspectHeight };
}
