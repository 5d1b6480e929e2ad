/*
 * Option enums for image effects: the antialiasing method, bloom blend and HDR modes, lens flare
 * style and tweak level.
 */
namespace UnityStandardAssets.ImageEffects {
    public enum AAMode {
        FXAA2,
        FXAA3Console,
        FXAA1PresetA,
        FXAA1PresetB,
        NFAA,
        SSAA,
        DLAA,
    }
    
    /// <summary>
    /// Explicit values keep Screen at zero and Add at one even if the members are reordered.
    /// </summary>
    public enum BloomScreenBlendMode {
        Screen = 0,
        Add = 1,
    }
    
    public enum HDRBloomMode {
        Auto,
        On,
        Off,
    }
    
    public enum LensflareStyle34 {
        Ghosting = 0,
        Anamorphic = 1,
        Combined = 2,
    }
    
    public enum TweakMode34 {
        Basic = 0,
        Complex = 1,
    }
}
