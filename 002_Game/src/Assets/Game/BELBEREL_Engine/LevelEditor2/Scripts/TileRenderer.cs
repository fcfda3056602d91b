/*
 * Draws isometric block tiles and whole maps into new RenderTextures using immediate-mode GL
 * drawing, and maps a texture pixel back to a block coordinate. BakeBlockTextures must run first:
 * it fills the static id-to-texture cache that every draw reads, and any id missing from that
 * cache is silently skipped. Each generate call creates a texture, wraps its drawing in
 * BeginTileRendering and EndTileRendering, and returns the texture, leaving its release to the
 * caller. GenerateTileTexture also stores the TileState that picks the grayscale material per
 * block. ClearBake unloads the cache so that a later bake starts over.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Data;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using ColorGarden;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Game;
using UnityEngine;
using Random = UnityEngine.Random;
using MapData = Assets.Game.BELBEREL_Engine.Scripts.Data.MapData;

namespace Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts
{
    public static class TileRenderer
    {
        /// <summary>
        /// Parallel arrays indexed by image slot. A slot whose texture failed to load keeps a null
        /// texture and a zero size, and the draw code filters slots by Textures[i] != null.
        /// </summary>
        private class BlockTextureData
        {
            public readonly Texture2D[] Textures;
            public readonly int[] Width;
            public readonly int[] Height;

            public BlockTextureData(int textures)
            {
                Textures = new Texture2D[textures];
                Width = new int[textures];
                Height = new int[textures];
            }

        }

        /// <summary>
        /// Default image size of one block; DrawBlock centres an image wider than BlockWidth by
        /// shifting it left by half the excess.
        /// </summary>
        private const int BlockWidth = 256;
        private const int BlockHeight = 296;
        /// <summary>
        /// Screen step per block index: x+1 moves +128 px across and +74 px in the bottom-up
        /// offset, z+1 moves +128 across and -74, and each y layer adds 2 * 74 = 148.
        /// </summary>
        private const int BlockDeltaX = 128;
        private const int BlockDeltaY = 74;

        /// <summary>
        /// Assigned by BakeBlockTextures and nulled by ClearBake; Graphics.DrawTexture falls back
        /// to Unity's default material when given null.
        /// </summary>
        private static Material GrayScaleMaterialOn;
        private static Material GrayScaleMaterialOff;

        /// <summary>
        /// Overwritten by every GenerateTileTexture call and read by CheckBlocAlreadyExist during
        /// that same draw.
        /// </summary>
        private static TileState currentTileState;

        /// <summary>
        /// Keyed by block id; filled by BakeBlockTextures and emptied only by ClearBake.
        /// </summary>
        private static readonly Dictionary<int, BlockTextureData> BakedTextureData = new Dictionary<int, BlockTextureData>();

        /// <summary>
        /// Builds a faded copy of the "Empty Block" resource and derives the cell size used when
        /// pixels are translated to block coordinates.
        /// </summary>
        static TileRenderer()
        {
            var texture = Resources.Load<Texture2D>("Empty Block");
            EmptyBlockTexture = new Texture2D(texture.width, texture.height, texture.format, false);
            var pixels = texture.GetPixels32();
            for (var i = 0; i < pixels.Length; i++)
            {
                var pixel = pixels[i];
                // Fully transparent pixels are left alone; every other alpha is multiplied by 0.4
                // and truncated, so 255 becomes 102.
                if (pixel.a == 0)
                    continue;

                pixel.a = (byte)(pixel.a * EmptyBlockAlphaMultiplier);
                pixels[i] = pixel;
            }
            EmptyBlockTexture.SetPixels32(pixels);
            EmptyBlockTexture.Apply();

            // TRS applies scale before rotation: y is first multiplied by the factor, then the
            // point is rotated 45 degrees about z.
            CoordinateTranslationMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, 45), new Vector3(1, 1.7331022f, 1));
            var delta = new Vector2(BlockDeltaX, BlockDeltaY);
            // Trace: (128, 74) scales to (128, ~128.25), then rotates to about (-0.18, 181.2). A
            // one-block step thus becomes almost vertical, and its length of about 181.2 serves as
            // the cell size in the rotated frame.
            delta = CoordinateTranslationMatrix.MultiplyPoint3x4(delta);
            TopDownIsometricTileSquareSize = delta.y;
        }

        private static readonly Matrix4x4 CoordinateTranslationMatrix;
        private static readonly float TopDownIsometricTileSquareSize;

        /// <summary>
        /// Inverse of the drawing layout. The pixel is rotated into the square-cell frame,
        /// corrected for the difference between the x and z sizes and for the layers above
        /// heightLayer, then floored into cell indices. The result is not clamped, so pixels
        /// outside the drawn area give indices outside 0..size-1.
        /// </summary>
        public static Vector3Int TranslateTexturePixelToBlockCoordinate(Vector2Int pixel, Vector3Int totalBlockSize, int heightLayer = 0)
        {
            var translated = CoordinateTranslationMatrix.MultiplyPoint3x4(new Vector3(pixel.x, pixel.y, 0));
            // The centring shift is a quarter cell per unit of difference between the x and z
            // sizes, on both axes; it is zero when the sizes are equal.
            var offsetToKeepZeroInCenter = totalBlockSize.x - totalBlockSize.z;
            translated += -new Vector3(TopDownIsometricTileSquareSize / 4 * offsetToKeepZeroInCenter, TopDownIsometricTileSquareSize / 4 * offsetToKeepZeroInCenter);

            // Each layer above heightLayer shifts the point one cell along -x and +y. For a total
            // height of 3 and layer 0 that is 2 cells, about 362 units.
            var offsetToTakeHeightIntoAccount = totalBlockSize.y - heightLayer - 1;
            translated.x -= offsetToTakeHeightIntoAccount * TopDownIsometricTileSquareSize;
            translated.y += offsetToTakeHeightIntoAccount * TopDownIsometricTileSquareSize;

            // Floor rounds negative values down, so -0.5 becomes -1.
            translated.x = Mathf.Floor(translated.x / TopDownIsometricTileSquareSize);
            translated.z = Mathf.Floor(translated.y / (-TopDownIsometricTileSquareSize));
            // Axes swap here: the rotated x index becomes block z, the y-derived index becomes
            // block x, and y is the requested layer. Block x is then mirrored; with an x size of
            // 4, index 0 becomes 3.
            var resultingBlockCoordinate = new Vector3Int((int)translated.z, heightLayer, (int)translated.x);
            resultingBlockCoordinate.x = totalBlockSize.x - 1 - resultingBlockCoordinate.x;

            return resultingBlockCoordinate;
        }



        public static readonly Texture2D EmptyBlockTexture;
        private const float EmptyBlockAlphaMultiplier = 0.4f;

        /// <summary>
        /// Example: a 4x4x3 tile at scale 1 is (4+4)*128 = 1024 wide and (8 + 3*2)*74 = 1036 high.
        /// Both values are truncated to int after scaling.
        /// </summary>
        private static Vector2Int GetTilePixelDimensions(TileMapData tileData, float scale)
        {
            var resultingWidth = ((tileData.Width + tileData.Depth) * BlockDeltaX) * scale;
            var resultingHeight = ((tileData.Width + tileData.Depth + tileData.Height * 2) * BlockDeltaY) * scale;
            return new Vector2Int((int)resultingWidth, (int)resultingHeight);
        }

        /// <summary>
        /// Same formulas as for one tile, summed over the tile grid, with the height term added
        /// once. Example: a 2x2 map of 4x4x3 tiles gives (8+8)*128 = 2048 by (16+6)*74 = 1628.
        /// </summary>
        public static RenderTexture GenerateMapTexture(MapData mapData, out Vector2Int resultingDimensions, float scale = 1f)
        {
            var resultingWidth = ((mapData.Width*mapData.TileBlockWidth + mapData.Depth*mapData.TileBlockDepth) * BlockDeltaX)*scale;
            var resultingHeight = ((mapData.Width * mapData.TileBlockWidth + mapData.Depth * mapData.TileBlockDepth + mapData.TileBlockHeight*2) * BlockDeltaY)*scale;
            resultingDimensions = new Vector2Int((int)resultingWidth, (int)resultingHeight);
            var result = new RenderTexture(resultingDimensions.x, resultingDimensions.y, 24);

            BeginTileRendering(result, resultingDimensions, scale);

            // Tiles drawn later paint over earlier ones, so this x-descending, z-ascending order
            // sets the overlap. The third offset supplies the tile-level depth term that
            // DrawMapTexture adds to each block's own Depth - z - 1 term.
            for (int x = mapData.Width-1; x >= 0; x--)
                for (int z = 0; z < mapData.Depth; z++)
                    DrawMapTexture(mapData.GetTile(x, z), resultingDimensions, x * mapData.TileBlockWidth, z * mapData.TileBlockDepth,  (mapData.Depth - z - 1)* mapData.TileBlockDepth, scale);

            EndTileRendering();
            return result;
        }

        /// <summary>
        /// A null heightLayer draws every layer; otherwise layers 0 through heightLayer are drawn.
        /// </summary>
        public static RenderTexture GenerateTileTexture(TileState state, TileMapData tileData, out Vector2Int resultingDimensions, int? heightLayer = null,
            Vector3Int? mouseBlock = null, float scale = 1)
        {
            currentTileState = state;
            resultingDimensions = GetTilePixelDimensions(tileData, scale);
            var result = new RenderTexture(resultingDimensions.x, resultingDimensions.y, 24);
            // Allocates the texture on the GPU before BeginTileRendering makes it the active
            // target.
            result.Create();

            BeginTileRendering(result, resultingDimensions, scale);
            DrawTileTexture(tileData, resultingDimensions, mouseBlock, heightLayer, scale);
            EndTileRendering();

            return result;
        }

        private static void DrawTileTexture(TileMapData tileData, Vector2Int dimensions, Vector3Int? mouseBlock, int? heightLayer, float scale)
        {
            // heightLayer is inclusive: a value of 1 draws layers 0 and 1.
            var maxHeight = heightLayer ?? tileData.Height - 1;
            var startOffsetBlockHeight = 0;

            for (var x = tileData.Width - 1; x >= 0; x--)
            {
                for (var z = 0; z < tileData.Depth; z++)
                {
                    // Within one (x, z) column, layers go bottom to top, so higher blocks are
                    // drawn over lower ones.
                    for (var y = startOffsetBlockHeight; y <= maxHeight; y++)
                    {
                        // Blocks at or above DECORATION_HEIGHT are drawn only when they appear in
                        // the state's BlocksAlreadyDrawn. Lower blocks are always drawn, with the
                        // Off material when listed and the On material otherwise.
                        var alreadyExist = CheckBlocAlreadyExist(x, y, z);
                        if(alreadyExist == false && y >= TileMapData.DECORATION_HEIGHT)
                            continue;

                        Material mat = alreadyExist ? GrayScaleMaterialOff : GrayScaleMaterialOn;

                        var blockId = tileData.GetBlockId(x, y, z);
                        // Empty ids and ids that were never baked produce no draw.
                        if (blockId != BlockData.Empty.Id && BakedTextureData.TryGetValue(blockId, out var blockData))
                            DrawBlock(x, y, z, tileData, dimensions, blockData, scale, mat);
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan of BlocksAlreadyDrawn. It runs for every cell up to maxHeight, so the cost
        /// grows with the cell count times the list length.
        /// </summary>
        private static bool CheckBlocAlreadyExist(int x, int y, int z) 
        {
            return currentTileState.BlocksAlreadyDrawn.FirstOrDefault(c => (c.x == x && c.y == y && c.z == z)) != null;
        }

        /// <summary>
        /// Picks a random loaded image variant per draw, so the same block can look different between
        /// renders; a block with none loaded is not drawn.
        /// </summary>
        private static void DrawBlock(int x, int y, int z, TileMapData tileData, Vector2Int dimensions, BlockTextureData blockData, float scale, Material mat = null)
        {
            var loadedImageIndices = Enumerable.Range(0, blockData.Textures.Length).Where(i => blockData.Textures[i] != null).ToList();
            if (loadedImageIndices.Count == 0)
                return;
            var randomImageIndex = loadedImageIndices[Random.Range(0, loadedImageIndices.Count)];
            var image = blockData.Textures[randomImageIndex];
            var resultingImageHeight = blockData.Height[randomImageIndex];
            var resultingImageWidth = blockData.Width[randomImageIndex];

            // Expects a placement at every cell whose id was non-empty in DrawTileTexture.
            var blockPlacementData = tileData.GetBlock(x, y, z);
            var xOffset = blockPlacementData.XOffset;
            var yOffset = blockPlacementData.YOffset;
            // Example: an image 300 px wide gives extraWidth 44, so it is drawn 22 px further left
            // and stays centred on the block.
            var extraWidth = resultingImageWidth - BlockWidth;
            var resultingOffsetX = (x + z) * BlockDeltaX + xOffset - extraWidth*0.5f;
            // Bottom-up offset in unscaled pixels. Example: in a tile of Depth 4, block (0, 0, 3)
            // at layer 0 gets (0 + 4 - 3 - 1 + 0) * 74 = 0 plus its YOffset.
            var resultingOffsetY = (x + tileData.Depth - z - 1 + y*2) * BlockDeltaY + yOffset;
            // Converts to a top-down Rect. The pixel matrix puts y = 0 at the top, and the
            // modelview is scaled, so the texture height is divided back to unscaled units.
            // Example: height 1036, scale 1, image 296 high and offset 0 give a top of 740, so the
            // image ends at the bottom edge.
            resultingOffsetY = dimensions.y/scale - resultingImageHeight - resultingOffsetY;
            Graphics.DrawTexture(new Rect(resultingOffsetX, resultingOffsetY, resultingImageWidth, resultingImageHeight), image, mat);
        }

        /// <summary>
        /// Same layout as DrawBlock, shifted by the tile's block offsets within the map. Unlike
        /// DrawBlock, it skips null placements, does not centre wide images and passes no material.
        /// </summary>
        private static void DrawMapTexture(TileMapData tileData, Vector2Int dimensions, int blockOffsetX, int blockOffsetY, int tileHeightOffset, float scale)
        {
            var maxHeight = tileData.Height - 1;
            var startOffsetBlockHeight = 0 ;

            for (var x = tileData.Width - 1; x >= 0; x--)
            {
                for (var z = 0; z < tileData.Depth; z++)
                {
                    for (var y = startOffsetBlockHeight; y <= maxHeight; y++)
                    {
                        var block = tileData.GetBlock(x, y, z);
                        if(block == null)
                            continue;
                        var blockId = block.Id;
                        var resultingImageHeight = BlockHeight;
                        var resultingImageWidth = BlockWidth;
                        if (blockId != BlockData.Empty.Id && BakedTextureData.TryGetValue(blockId, out var blockData))
                        {
                            // A baked block without any loaded image is skipped, as in DrawBlock.
                            var loadedImageIndices = Enumerable.Range(0, blockData.Textures.Length).Where(i => blockData.Textures[i] != null).ToList();
                            if (loadedImageIndices.Count == 0)
                                continue;
                            var randomImageIndex = loadedImageIndices[Random.Range(0, loadedImageIndices.Count)];
                            var image = blockData.Textures[randomImageIndex];
                            resultingImageHeight = blockData.Height[randomImageIndex];
                            resultingImageWidth = blockData.Width[randomImageIndex];

                            var xOffset = block.XOffset;
                            var yOffset = block.YOffset;

                            // The tile's block offsets make x and z global, so neighbouring tiles
                            // line up exactly as blocks inside one tile do.
                            var resultingOffsetX = (x + blockOffsetX + z + blockOffsetY) * BlockDeltaX + xOffset;
                            var resultingOffsetY = (x + blockOffsetX + tileHeightOffset + tileData.Depth - z - 1 + y * 2) * BlockDeltaY + yOffset;
                            resultingOffsetY = dimensions.y/scale - resultingImageHeight - resultingOffsetY;

                            Graphics.DrawTexture(new Rect(resultingOffsetX, resultingOffsetY, resultingImageWidth, resultingImageHeight), image);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Must follow BeginTileRendering: it pops the matrix pushed there and unsets the target so
        /// that later rendering no longer goes into the texture.
        /// </summary>
        private static void EndTileRendering()
        {
            GL.PopMatrix();
            RenderTexture.active = null;
        }

        private static void BeginTileRendering(RenderTexture texture, Vector2Int dimensions, float scale = 1f)
        {
            RenderTexture.active = texture;
            // Clears colour only, to transparent; depth is not cleared.
            GL.Clear(false, true, Color.clear);
            GL.PushMatrix();
            // Pixel coordinates with the origin at the top left and y growing downward, matching
            // the Rects passed to Graphics.DrawTexture.
            GL.LoadPixelMatrix(0, dimensions.x, dimensions.y, 0);
            // Drawing code works in unscaled block pixels, and this scale shrinks them to fit the
            // scaled texture size.
            GL.modelview *= Matrix4x4.Scale(Vector3.one * scale);
        }

        /// <summary>
        /// Copies only block ids into a fresh tile of the same size, so the other placement fields
        /// come from GenerateNewTile. The result is rendered at 0.3 scale: a 4x4x3 tile becomes 307
        /// by 310 px.
        /// </summary>
        public static RenderTexture GenerateTileTexture(TileState state, TileMapData data)
        {
            var resultingData = TileMapData.GenerateNewTile(data.Width, data.Depth, data.Height);
            for (var x = 0; x < data.Width; x++)
            for (var y = 0; y < data.Height; y++)
            for (var z = 0; z < data.Depth; z++)
            {
                var block = data.GetBlock(x, y, z);
                resultingData.SetBlockId(block.Id, x, y, z);
            }

            return GenerateTileTexture(state, resultingData, out var dimensions, null, null, 0.3f);
        }
        /// <summary>
        /// Set by a finished bake and cleared only by ClearBake.
        /// </summary>
        private static bool _isBaked;
        /// <summary>
        /// Runs once until ClearBake; a null block list returns without marking baked, so a later
        /// call can still bake. Without used ids every block of the list is baked.
        /// </summary>
        public static void BakeBlockTextures(Material grayScaleMaterialOn, Material grayScaleMaterialOff, List<BlockData> blocks = null, IEnumerable<int> usedBlockIds = null)
        {
            if (_isBaked)
                return;

            // Returning before materials or the flag are set means a later call with a list can
            // still bake.
            if (blocks == null)
                return;

            GrayScaleMaterialOn = grayScaleMaterialOn;
            GrayScaleMaterialOff = grayScaleMaterialOff;

            BlockTextureData blockTexturesData = null;
            // usedBlockIds limits baking to those ids; ids absent from blocks are skipped.
            foreach (var blockId in usedBlockIds ?? blocks.Select(data => data.Id))
            {
                if (BakedTextureData.ContainsKey(blockId))
                    continue;

                var targetBlockData = blocks.FirstOrDefault(data => data.Id == blockId);
                if (targetBlockData == null)
                    continue;

                blockTexturesData = new BlockTextureData(targetBlockData.ImageFileNamesJSON.Count);
                // The cache entry is added before its images load. A block whose images all fail
                // therefore stays cached with empty slots, is not retried until ClearBake, and is
                // skipped when drawn.
                BakedTextureData.Add(targetBlockData.Id, blockTexturesData);
                for (var i = 0; i < targetBlockData.ImageFileNamesJSON.Count; i++)
                {
                    var texture = targetBlockData.GetTextureAt(i);
                    if (texture == null)
                    {
                        // The slot stays null with size 0, and the file name is logged.
                        Debug.Log("MISSED:" + targetBlockData.ImageFileNamesJSON[i]);
                        continue;
                    }
                    blockTexturesData.Textures[i] = texture;
                    blockTexturesData.Width[i] = texture.width;
                    blockTexturesData.Height[i] = texture.height;
                }
            }

            _isBaked = true;
        }

        /// <summary>
        /// Resets the bake so the next BakeBlockTextures call loads everything again.
        /// </summary>
        public static void ClearBake()
        {
            _isBaked = false;
            GrayScaleMaterialOff = null;
            GrayScaleMaterialOn = null;

            foreach (var texturesData in BakedTextureData.Values)
            {
                foreach (Texture2D texture in texturesData.Textures)
                {
                    Resources.UnloadAsset(texture);
                }
            }

            BakedTextureData.Clear();

            // Managed references are collected first so that UnloadUnusedAssets can also free
            // assets that only they still held.
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        }
    }
}
