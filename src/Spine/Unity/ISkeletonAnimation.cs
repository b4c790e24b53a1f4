/*
 * Lets a skeleton component expose its skeleton and raise callbacks at the local, world and
 * complete stages of each bone update.
 */
namespace Spine.Unity
{
    public delegate void UpdateBonesDelegate(ISkeletonAnimation skeletonRenderer);

    public interface ISkeletonAnimation
    {
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;

        void LateUpdate();

        Skeleton Skeleton { get; }
    }
}
