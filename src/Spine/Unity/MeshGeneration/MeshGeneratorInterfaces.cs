/*
 * Three mesh generator contracts that turn a skeleton into Unity meshes: one builds a single mesh,
 * one builds a range of submesh instructions, and one works in two steps, an instruction first and
 * then a mesh.
 */
using System.Collections.Generic;

namespace Spine.Unity.MeshGeneration
{
    public interface ISimpleMeshGenerator
    {
        float Scale { set; }

        UnityEngine.Mesh GenerateMesh(Skeleton skeleton);

        UnityEngine.Mesh LastGeneratedMesh { get; }
    }

    public interface ISubmeshSetMeshGenerator
    {
        MeshAndMaterials GenerateMesh(ExposedList<SubmeshInstruction> instructions, int startSubmesh, int endSubmesh);

        bool GenerateNormals { get; set; }
    }

    public interface ISubmeshedMeshGenerator
    {
        /// <summary>
        /// The instruction returned here is what GenerateMesh takes; Separators lists the slots
        /// where submeshes are split.
        /// </summary>
        SubmeshedMeshInstruction GenerateInstruction(Skeleton skeleton);

        MeshAndMaterials GenerateMesh(SubmeshedMeshInstruction wholeMeshInstruction);

        List<Slot> Separators { get; }
    }
}
