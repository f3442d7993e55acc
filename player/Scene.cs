/*
 * Creates every object the game expects to find in one pass, in this order: the orthographic main
 * camera, then the game, UI, sound and music managers with their field values set in code, then
 * the tile prefab with its materials and clips, then the grid that clones that prefab. Every
 * GUIStyle field on UIManager is filled by reflection rather than by name. Audio clips come from
 * AudioClip.Create at two fixed lengths. Program.Start calls this right after EngineHost.Reset.
 */
using System.Reflection;
using UI;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The objects and field values that the game's scene held. There is no art or audio: images
    /// are blank placeholders and clips are silent, of a fixed length.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Samples per second for every clip, so a length in samples divided by this gives seconds.
        /// </summary>
        private const int SAMPLE_RATE = 44100;

        public static void Build()
        {
            GameObject cameraObject = new GameObject("Main Camera");
            // The camera sits at z -10, in front of the tiles that GameGrid places at z 0. Its
            // orthographic size is set later by GameGrid.FitView.
            cameraObject.transform.position = new Vector3(0, 0, -10);
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            // Describe prints this colour as "camera 0.00 0.00 0.00".
            camera.backgroundColor = new Color(0, 0, 0);

            GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
            gameManager.transitionTimeS = 0.5f;

            UIManager uiManager = new GameObject("UIManager").AddComponent<UIManager>();
            // Every public GUIStyle field gets its own new style, named after the field so that
            // Describe's bracketed style shows the field name.
            foreach (FieldInfo field in typeof(UIManager).GetFields())
            {
                if (field.FieldType != typeof(GUIStyle))
                    continue;
                GUIStyle style = new GUIStyle { name = field.Name };
                // The match is case-sensitive. A field whose name holds "Label" gets a 40 point
                // font; every other style gets a 64x64 background texture.
                if (field.Name.Contains("Label"))
                    style.fontSize = 40;
                else
                    style.normal.background = new Texture2D(64, 64);
                field.SetValue(uiManager, style);
            }
            uiManager.tileFadedAlpha = 0.3f;
            uiManager.unselectedLevelAlpha = 0.5f;
            uiManager.buttonClickAudioClip = Sound("button_click");
            uiManager.resetLineClip = Sound("reset_line");

            SoundManager soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
            soundManager.maxSimultaneousSounds = 8;
            // At most eight sounds at once, played through an AudioSource on an object made by
            // NewPrefab.
            soundManager.audioSource = EngineHost.NewPrefab("SoundSource").AddComponent<AudioSource>();

            MusicManager musicManager = new GameObject("MusicManager").AddComponent<MusicManager>();
            musicManager.musicAudioSource = EngineHost.NewPrefab("MusicSource").AddComponent<AudioSource>();
            musicManager.menuMusic = Music("music_menu");
            // Three gameplay tracks, kept apart from the menu track.
            musicManager.music = new AudioClip[] { Music("music_calm"), Music("music_progressive"), Music("music_bright") };

            // The MeshRenderer lets the tile be drawn and listed by Describe. The Collider lets
            // GameGrid.Update's raycast hit the tile and find its GameTile component.
            GameObject tileObject = EngineHost.NewPrefab("Tile");
            tileObject.AddComponent<MeshRenderer>();
            tileObject.AddComponent<Collider>();
            GameTile tile = tileObject.AddComponent<GameTile>();
            tile.fadeTimeS = 0.25f;
            tile.blackMaterial = new Material("Black", new Color(0, 0, 0));
            tile.whiteMaterial = new Material("White", new Color(1, 1, 1));
            tile.neutralMaterial = new Material("Neutral", new Color(0.5f, 0.5f, 0.5f));
            tile.startBlackMaterial = new Material("StartBlack", new Color(0.2f, 0.1f, 0.1f));
            tile.startWhiteMaterial = new Material("StartWhite", new Color(1, 0.9f, 0.9f));
            tile.startNeutralMaterial = new Material("StartNeutral", new Color(0.6f, 0.5f, 0.5f));
            tile.backgroundMaterial = new Material("Background", new Color(0.9f, 0.9f, 0.9f));
            // Four flip clips for each colour, plus one clip each for the neutral flip and the
            // flip back.
            tile.flipBlackTileClips = new AudioClip[] { Sound("tile_black_0"), Sound("tile_black_1"), Sound("tile_black_2"), Sound("tile_black_3") };
            tile.flipWhiteTileClips = new AudioClip[] { Sound("tile_white_0"), Sound("tile_white_1"), Sound("tile_white_2"), Sound("tile_white_3") };
            tile.flipNeutralTileClip = Sound("tile_neutral");
            tile.flipTileBackClip = Sound("tile_back");

            GameGrid gameGrid = new GameObject("GameGrid").AddComponent<GameGrid>();
            // GameGrid.LoadLevel clones this component once per cell, and FitView hands it to the
            // background grid.
            gameGrid.tilePrefab = tile;
            gameGrid.backgroundGrid = new GameObject("BackgroundGrid").AddComponent<BackgroundGrid>();
        }

        private static AudioClip Sound(string name)
        {
            // SAMPLE_RATE / 2 is 22050 mono samples at 44100 Hz, which is half a second.
            return AudioClip.Create(name, SAMPLE_RATE / 2, 1, SAMPLE_RATE, false);
        }

        private static AudioClip Music(string name)
        {
            // 60 * 44100 is 2,646,000 samples, which is one minute.
            return AudioClip.Create(name, 60 * SAMPLE_RATE, 1, SAMPLE_RATE, false);
        }
    }
}
