/*
 * Builds a vertical level from prefab pieces: a start piece, then pieceCount pieces stacked upward
 * by each piece's BlockLength, all parented under a __LevelRoot child. Side pieces alternate
 * between the left and right lists, and on every second side slot a middle piece may be inserted;
 * from the third such slot on, that middle piece may be a bonus piece. PlaceRandom draws each
 * prefab and keeps a middle prefab from repeating. SpawnGems runs once all pieces exist. OnEnable
 * and RegenerateLevel both destroy the previous pieces before generating again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace LANNETRA
{
    public class LevelGeneratorView : MonoBehaviour
    {
        [Range(0, 1)]
        [SerializeField]
        [Tooltip("Probability with which a middle piece can be spawned in its designated spots")]
        [Header("Generator Parameters")]
        private float middlePieceProbability;

        [Range(0, 1)]
        [Tooltip("Probability with which a bonus piece can be spawned in its designated spots")]
        [SerializeField]
        private float bonusPieceProbability;

        /// <summary>
        /// Parent of every generated piece, found or created in OnEnable.
        /// </summary>
        private Transform levelRoot;

        /// <summary>
        /// All pieces of the current level in placement order, start piece first; SpawnGems reads
        /// neighbours by index.
        /// </summary>
        private readonly List<GameObject> pieces = new List<GameObject>();
        [FormerlySerializedAs("GemPrefab")]
        [SerializeField]
        [Header("Power Ups")]
        private GameObject gemPrefab;

        [FormerlySerializedAs("PieceCount")]
        [SerializeField]
        [Header("Level Segments")]
        private int pieceCount = 45;

        [FormerlySerializedAs("StartPiece")]
        [SerializeField]
        private GameObject startPiece;

        [FormerlySerializedAs("LeftPieces")]
        [SerializeField]
        private List<GameObject> leftPieces = new List<GameObject>();

        [SerializeField]
        private List<GameObject> middlePieces = new List<GameObject>();

        [SerializeField]
        private List<GameObject> bonusPieces = new List<GameObject>();

        [FormerlySerializedAs("RightPieces")]
        [SerializeField]
        private List<GameObject> rightPieces = new List<GameObject>();

        [Tooltip("Probability with which a gem will be spawned on a tile")]
        [Range(0, 1)]
        [SerializeField]
        private float gemSpawnProbability = 0.2f;

        /// <summary>
        /// True when the last side piece counts as left; a true value sends the next side piece to
        /// the right list.
        /// </summary>
        private bool wasLeft;

        /// <summary>
        /// Set by a middle or bonus piece and cleared by the next side piece, so two middle pieces
        /// never follow each other.
        /// </summary>
        private bool wasMiddle;

        public bool FirstIsLeft { get; private set; }

        private void OnEnable()
        {
            // Reuses an existing root so re-enabling does not add a second one. Each enable clears
            // the pieces of an earlier enable before generating the level.
            levelRoot = transform.FindChild("__LevelRoot");
            if (levelRoot == null)
            {
                levelRoot = new GameObject("__LevelRoot").transform;
                levelRoot.SetParent(transform);
            }

            ClearLevel();
            GenerateLevel(pieceCount);
        }

        /// <summary>
        /// Same clear-then-generate steps as OnEnable, for rebuilding without re-enabling.
        /// </summary>
        public void RegenerateLevel()
        {
            ClearLevel();
            GenerateLevel(pieceCount);
        }
        
        private void ClearLevel()
        {
            foreach (GameObject go in pieces)
            {
                // Destroy takes effect at the end of the frame, so old pieces still exist while
                // the new ones are generated.
                Destroy(go);
            }

            pieces.Clear();
        }

        /// <summary>
        /// The parameter shadows the field, so the list is reached through this.pieces.
        /// </summary>
        private void GenerateLevel(int pieces)
        {
            GameObject piece = Instantiate(startPiece);
            piece.transform.SetParent(levelRoot, true);

            this.pieces.Add(piece);
            // An odd draw starts the level as left; FirstIsLeft and wasLeft get the same value.
            FirstIsLeft = wasLeft = Random.Range(0, int.MaxValue) % 2 > 0;

            // The start piece adds no length, so the first generated piece sits at y = 0.
            float yPos = 0;
            // Name of the last middle prefab; PlaceRandom redraws on it until a bonus piece clears
            // it.
            string blockedName = null;
            // Counts every slot where a middle piece was possible, placed or not; a bonus needs a
            // count above 2.
            int counter = 0;
            for (int i = 0; i < pieces; i++)
            {
                bool isMiddle = false;
                bool isBonus = false;
                

                // Example with FirstIsLeft true: right, [middle], left, right, [middle], left,
                // where bracketed slots are chances.
                if (FirstIsLeft != wasLeft && !wasMiddle && this.pieces.Count > 0)
                {
                    counter++;
                    if (Random.Range(0f, 1f) <= middlePieceProbability)
                    {
                        wasMiddle = isMiddle = true;
                        // A bonus must first pass the middle draw, so its chance per slot is
                        // middlePieceProbability times bonusPieceProbability.
                        if (counter > 2 && Random.Range(0f, 1f) <= bonusPieceProbability)
                        {
                            isBonus = true;
                        }
                    }
                }

                GameObject go = null;
                if (isBonus)
                {
                    go = PlaceRandom(bonusPieces, yPos, blockedName);
                }
                else
                {
                    if (isMiddle)
                    {
                        go = PlaceRandom(middlePieces , yPos, blockedName);
                    }
                    else
                    {
                        go = PlaceRandom(wasLeft ? rightPieces : leftPieces, yPos, blockedName);
                    }
                }
                if (isBonus)
                {
                    blockedName = null;
                }
                else
                {
                    if (isMiddle)
                    {
                        // The name has its clone suffix removed, so it matches the prefab name.
                        blockedName = go.name;
                    }
                }

                this.pieces.Add(go);
                go.transform.SetParent(levelRoot, true);
                LevelGeneratorBlockInfoView levelGeneratorBlockInfo = go.GetComponent<LevelGeneratorBlockInfoView>();
                // Every placed prefab needs a LevelGeneratorBlockInfoView; lengths 10 and 12 put
                // three pieces at 0, 10 and 22.
                yPos += levelGeneratorBlockInfo.BlockLength;

                // Only a side piece flips the side, so the side piece after a middle one uses the
                // list it would have used anyway.
                if (isMiddle == false)
                {
                    wasLeft = !wasLeft;
                    wasMiddle = false;
                }
            }

            SpawnGems();
        }

        /// <summary>
        /// Compares by name, which matches instances because PlaceRandom strips the clone suffix.
        /// </summary>
        private bool ListContainsName(string name, List<GameObject> theList)
        {
            for (int i = 0; i < theList.Count; i++)
            {
                if (theList[i].name.Equals(name))
                {
                    return true;
                }
            }
            return false;
        }

        private void SpawnGems()
        {
            // True right after a piece got a gem, so the next checked piece gets none; pieces
            // skipped by continue leave it unchanged.
            bool lastNoGem = false;

            // Starting at 2 keeps gems off the start piece and the first generated piece.
            for (int i = 2; i < pieces.Count; i++)
            {
                // A piece next to a bonus piece, before or after it, gets no gem.
                if (ListContainsName(pieces[i-1].name,bonusPieces))
                {
                    continue;
                }
                if (i < pieces.Count-1)
                {
                    if (ListContainsName(pieces[i + 1].name, bonusPieces))
                    {
                        continue;
                    }
                }
                
                LevelGeneratorBlockInfoView levelGeneratorBlockInfo = pieces[i].GetComponent<LevelGeneratorBlockInfoView>();

                // Draws 0 to 999 against 1000 times the probability: with 0.2, draws 0 to 199
                // pass, 200 in 1000.
                if (!lastNoGem && levelGeneratorBlockInfo.GemPosition != null && Random.Range(0, 1000) < (1000 * gemSpawnProbability) && pieces.Count > 2)
                {
                    GameObject go = Instantiate(gemPrefab, levelGeneratorBlockInfo.GemPosition.position, levelGeneratorBlockInfo.GemPosition.rotation) as GameObject;
                    if (go != null)
                    {
                        go.transform.SetParent(levelGeneratorBlockInfo.GemPosition, true);
                        lastNoGem = true;
                    }
                }
                else
                {
                    lastNoGem = false;
                }
            }
        }

        /// <summary>
        /// Draws from the whole list and retries on the blocked name, so the list needs a prefab
        /// with another name; an empty list fails on the modulo.
        /// </summary>
        private GameObject PlaceRandom(List<GameObject> prefabs, float yPosition, string blockedName)
        {
            int index = Random.Range(0, int.MaxValue) % prefabs.Count;
            if (prefabs[index].name.Equals(blockedName))
            {
                return PlaceRandom(prefabs, yPosition, blockedName);
            }
            GameObject go = Instantiate(prefabs[index]);
            go.name = go.name.Replace("(Clone)",string.Empty);
            go.transform.position = new Vector3(0f, yPosition, 0f);
            return go;
        }
    }
}
