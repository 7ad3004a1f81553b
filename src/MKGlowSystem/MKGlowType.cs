/*
 * Selects selective or fullscreen glow; Selective is zero, so it is the default value.
 */
namespace MKGlowSystem {
    public enum MKGlowType : int {
        Selective = 0,
        Fullscreen = 1,
    }
}
