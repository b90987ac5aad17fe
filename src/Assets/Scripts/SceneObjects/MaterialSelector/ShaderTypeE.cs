namespace Assets.Scripts.SceneObjects.MaterialSelector
{
    /// <summary>
    /// The tk2d shaders, by the name that follows "tk2d/".
    /// </summary>
    public enum ShaderTypeE
    {
        BlendVertexColor,
        AdditiveVertexColor,
        DiscardedVertexColor,
        SolidVertexColor
    }
}
