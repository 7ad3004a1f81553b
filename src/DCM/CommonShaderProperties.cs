/*
 * Gives common shader texture property names int values, with Other as the last entry after the
 * six named ones.
 */
namespace DCM {
    [System.Serializable]
    public enum CommonShaderProperties : int {
        _MainTex = 0,
        _BumpMap = 1,
        _Cube = 2,
        _DecalTex = 3,
        _Detail = 4,
        _ParallaxMap = 5,
        Other = 6,
    }
}
