// Stand-ins for two asset-store plug-ins whose components the scripts only require or look up:
// Voxel Importer's VoxelChunksObject and the water asset's Water. Both are empty components here.
using UnityEngine;

namespace VoxelImporter
{
    public class VoxelChunksObject : MonoBehaviour
    {
    }
}

namespace SurvivalKit.ProceduralGeneration
{
    public class Water : MonoBehaviour
    {
    }
}
