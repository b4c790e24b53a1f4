/*
 * Contracts and format enums a Spine skeleton runtime uses to create attachments for skins, load
 * and unload atlas textures, update components and apply animation timelines to a skeleton.
 */
namespace Spine
{
    public interface AttachmentLoader
    {
        RegionAttachment NewRegionAttachment(Skin skin, string name, string path);
        MeshAttachment NewMeshAttachment(Skin skin, string name, string path);
        WeightedMeshAttachment NewWeightedMeshAttachment(Skin skin, string name, string path);
        /// <summary>
        /// Unlike the three image-based kinds, a bounding box is created without a path argument.
        /// </summary>
        BoundingBoxAttachment NewBoundingBoxAttachment(Skin skin, string name);
    }

    public enum AttachmentType
    {
        region = 0,
        boundingbox = 1,
        mesh = 2,
        weightedmesh = 3,
        linkedmesh = 4,
        weightedlinkedmesh = 5,
    }

    public enum BlendMode
    {
        normal = 0,
        additive = 1,
        multiply = 2,
        screen = 3,
    }

    public enum Format
    {
        Alpha = 0,
        Intensity = 1,
        LuminanceAlpha = 2,
        RGB565 = 3,
        RGBA4444 = 4,
        RGB888 = 5,
        RGBA8888 = 6,
    }

    /// <summary>
    /// ApplyFFD reports whether a deform keyed for sourceAttachment should also affect this
    /// attachment.
    /// </summary>
    public interface IFfdAttachment
    {
        bool ApplyFFD(Attachment sourceAttachment);
    }

    public interface IUpdatable
    {
        void Update();
    }

    public enum TextureFilter
    {
        Nearest = 0,
        Linear = 1,
        MipMap = 2,
        MipMapNearestNearest = 3,
        MipMapLinearNearest = 4,
        MipMapNearestLinear = 5,
        MipMapLinearLinear = 6,
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        /// <summary>
        /// Unload takes the texture as a plain object, so each implementation casts it to its own
        /// texture type.
        /// </summary>
        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat = 0,
        ClampToEdge = 1,
        Repeat = 2,
    }

    public interface Timeline
    {
        /// <summary>
        /// Apply gets both lastTime and time so a timeline can add the events that fall between
        /// them to events. alpha blends the timeline's pose with the current one.
        /// </summary>
        void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
    }
}
