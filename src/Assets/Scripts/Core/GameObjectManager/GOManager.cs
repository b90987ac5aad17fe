/*
 * Static helpers for creating, finding, arranging and measuring GameObjects. A single instance
 * holds a host object that Init creates under the scene object named by _parentName. A GOScript on
 * that host performs the instantiate and destroy calls, which do nothing or return null until Init
 * has run; LoadFromResources triggers Init on demand. The other helpers walk transform hierarchies
 * directly. Most act on direct children only, while GetAbsoluteAllChilds, SetAlpha, GetBounds and
 * the min/max point functions recurse through all descendants.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

using System.Linq;

using Holoville.HOTween;
using Assets.Scripts.Core.HotweenHelper;

namespace Assets.Scripts.Core.GameObjectManager
{
    public class GOManager
    {
        /// <summary>
        /// Built during static initialization. Init fills its fields later rather than constructing
        /// a new instance.
        /// </summary>
        private static readonly GOManager _instance = new GOManager ();
        public static GOManager Instance {
            get {
                return _instance;
            }
        }

        /// <summary>
        /// Component on the host object through which Instantiate, InstWithPosition and Destroy go.
        /// It is null before Init.
        /// </summary>
        private GOScript    _prefabScript;
        private string      _parentName = "EnterPoint";
        private string      _objectName = "GOManager";

        /// <summary>
        /// Set only once Init has created the host object. The instantiate and destroy helpers test
        /// it.
        /// </summary>
        private bool        _isInit=false;

        private GameObject  _object = null;
        private GameObject _parent = null;

        /// <summary>
        /// Each call makes a new host object and overwrites the stored references. If no object
        /// named _parentName exists, SetParent returns early and the host stays at the scene root.
        /// </summary>
        public static void Init()
        {
            Instance._parent = GameObject.Find(Instance._parentName);

            Instance._object = new GameObject(Instance._objectName);

            GOManager.SetParent(Instance._parent, Instance._object, true);

            if(Instance._object != null)
            {
                Instance._prefabScript = Instance._object.AddComponent<GOScript>();
                Instance._isInit = true;
            }
        }

        /// <summary>
        /// The path is relative to a Resources folder, and a missing asset gives null. The clone is
        /// made at the origin with no rotation. When a parent is given, the clone is re-parented
        /// and moved to that parent's local origin.
        /// </summary>
        public static GameObject LoadFromResources(string path, GameObject parent = null)
        {
            if (!Instance._isInit) 
                Init();
            
            GameObject clip = Load(path);
            GameObject newObject = null;
            if(clip != null)
            {
                newObject = GOManager.Instantiate(clip);
            }

            // When loading failed, newObject is null and SetParent ignores it.
            if (parent != null)
                GOManager.SetParent(parent, newObject, true);
            
            return newObject;
        }

        public static GameObject Instantiate(GameObject prefab)
        {
            if(!Instance._isInit)
                return null;

            return Instance._prefabScript.InstantiateObject(prefab);
        }

        /// <summary>
        /// Identity check by instance ID. Null on either side, including both, yields false.
        /// </summary>
        public static bool Equals(GameObject source, GameObject destination)
        {
            if (source == null || destination == null)
                return false;

            return (source.GetInstanceID() == destination.GetInstanceID());
        }

        /// <summary>
        /// Copies the prefab's own position, local or world according to isLocal, onto the clone,
        /// which otherwise sits at the origin. prefab must be non-null, since its transform is read
        /// before InstantiateObject's null check.
        /// </summary>
        public static GameObject InstWithPosition(GameObject prefab, bool isLocal = true)
        {
            if(!Instance._isInit)
                return null;
            
            Vector3 tmpPos = (isLocal) ? prefab.transform.localPosition : prefab.transform.position;
            GameObject newObject = Instance._prefabScript.InstantiateObject(prefab);
            
            if(isLocal)
                newObject.transform.localPosition = tmpPos;
            else
                newObject.transform.position = tmpPos;
            
            return newObject;
        }

        /// <summary>
        /// Recurses up to the root, prefixing each ancestor's name. Example: root A with child B
        /// gives "A/B/", with a trailing slash. A non-empty prevPath is passed unchanged to every
        /// level.
        /// </summary>
        public static string GetPath(GameObject current, string prevPath = "")
        {
            string path = current.name + "/" + prevPath;
            if(current.transform.parent != null)
            {
                path = GetPath(current.transform.parent.gameObject, prevPath) + path;
            }
            return path;
        }

        /// <summary>
        /// Adds a component of the original's runtime type and copies its public fields by
        /// reflection. Properties and non-public fields keep their defaults.
        /// </summary>
        public static T CopyComponent<T>(T original, GameObject destination) where T : Component
        {
            System.Type type = original.GetType();
            Component copy = destination.AddComponent(type);
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo field in fields)
            {
                field.SetValue(copy, field.GetValue(original)); 
            }
            
            return copy as T;
        }
        
        /// <summary>
        /// Degrees, counterclockwise from +x, of each direction. FaceObject subtracts this value so
        /// that side turns toward the target.
        /// </summary>
        public enum FacingDirection{ UP = 90, RIGHT = 0, DOWN = 270, LEFT = 180 }

        /// <summary>
        /// Rotates about the z axis. For a target directly to the right with RIGHT, the angle is 0
        /// - 0 = 0. For a target directly above with UP, it is 90 - 90 = 0.
        /// </summary>
        public static Quaternion FaceObject(Vector2 startingPosition, Vector2 targetPosition, FacingDirection facing)
        {
            Vector2 delta = targetPosition - startingPosition;
            // Atan2 gives a result from −180 to 180. Example: a target straight below with RIGHT
            // yields −90.
            float angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg; //get angle between origin and target
            angle -= (int)facing;
            return Quaternion.AngleAxis(angle, Vector3.forward);
        }

        /// <summary>
        /// Ignored before Init. Unity defers the actual destruction to the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            if(!Instance._isInit)
                return;

            Instance._prefabScript.DestroyObject(obj);
        }

        /// <summary>
        /// With changePosition true, the child snaps to the parent's local origin; with false, it
        /// keeps its world position. Null on either side is a no-op.
        /// </summary>
        public static void SetParent(GameObject parent, GameObject child, bool changePosition = true)
        {

            if (parent == null || child == null)
                return;

            Vector3 tmpPos = child.transform.position;

            child.transform.parent = parent.transform;
            
            if(changePosition)
                child.transform.localPosition = new Vector3(0f, 0f, 0f);
            else
                child.transform.position = tmpPos;
        }

        /// <summary>
        /// Returns null when nothing is at the path or the asset is not a GameObject.
        /// </summary>
        public static GameObject Load(string path)
        {
            return Resources.Load(path, typeof(GameObject)) as GameObject;
        }

        public static void UnLoad(UnityEngine.Object asset)
        {
            if (asset == null)
                return;
            else
                Resources.UnloadAsset(asset);
        }

        public static void SetActive(GameObject clip, bool value)
        {
            if(clip != null)
                clip.SetActive(value);
        }

        /// <summary>
        /// Searches direct children only and returns the first exact name match, or null.
        /// </summary>
        public static GameObject GetChildByName(GameObject parent, string name)
        {
            if(parent == null)
                return null;
            
            foreach(Transform child in parent.transform)
            {
                if(child.gameObject.name == name)
                    return child.gameObject;
            }
            
            return null;
        }

        public static int GetCountChilds(GameObject parent)
        {
            if(parent == null)
                return 0;
            
            return parent.transform.childCount;
        }

        /// <summary>
        /// Direct children only, copied into a new list so callers may destroy or deactivate them
        /// while iterating. A null parent gives an empty list.
        /// </summary>
        public static List<GameObject> GetAllChilds(GameObject parent)
        {
            List<GameObject> ret = new List<GameObject>();
            
            if(parent != null)
                ret.AddRange(parent.transform.Cast<Transform>().Select(trs => trs.gameObject));
            
            return ret;
        }

        /// <summary>
        /// Depth-first, with each parent before its children. The root is added only if addParent
        /// is true. Results are appended to the caller's list, and that same list is returned.
        /// parent must be non-null.
        /// </summary>
        public static List<GameObject> GetAbsoluteAllChilds(ref List<GameObject> returnList, GameObject parent, bool addParent = false)
        {
            if (addParent)
            {
                returnList.Add(parent);
            }

            foreach (Transform child in parent.transform)
            {
                GetAbsoluteAllChilds(ref returnList, child.gameObject, true);
            }

            return returnList;
        }
        
        /// <summary>
        /// Zero-based index in transform order. Negative or too-large numbers return null.
        /// </summary>
        public static GameObject GetChildAt(GameObject parent, int number)
        {
            if(parent == null)
                return null;
            
            int i = 0;
            foreach(Transform child in parent.transform)
            {
                if(i == number)
                    return child.gameObject;
                i++;
            }
            
            return null;
        }

        /// <summary>
        /// Clamps alpha to the range 0–1. On this object and every descendant, it replaces only the
        /// alpha of any tk2dSprite colour.
        /// </summary>
        public static void SetAlpha(GameObject parent, double alpha)
        {
            if (parent == null)
                return;
            
            //alpha : 0~1
            if(alpha < 0)
                alpha = 0;
            else if(alpha > 1)
                alpha = 1;
            
            tk2dSprite comp = parent.GetComponent<tk2dSprite>();
            if(comp != null)
                comp.color = new Color(comp.color.r, comp.color.g, comp.color.b, (float)alpha);

            foreach(Transform child in parent.transform)
            {
                SetAlpha(child.gameObject, alpha);
            }
        }

        /// <summary>
        /// Direct children only. Does nothing before Init, because Destroy checks for it.
        /// </summary>
        public static void DestroyAllChilds(GameObject imageContainer)
        {
            List<GameObject> readyobj = GOManager.GetAllChilds(imageContainer);
			
            foreach (GameObject obj in readyobj)
            {
                GOManager.Destroy(obj);
            }
        }

        /// <summary>
        /// Direct children only; grandchildren keep their own active flag.
        /// </summary>
        public static void DeactivateAllChilds(GameObject imageContainer)
        {
            List<GameObject> readyobj = GOManager.GetAllChilds(imageContainer);
			
            foreach (GameObject obj in readyobj)
            {
                obj.SetActive(false);
            }
        }

        public static void ActivateAllChilds(GameObject imageContainer)
        {
            List<GameObject> readyobj = GOManager.GetAllChilds(imageContainer);
			
            foreach (GameObject obj in readyobj)
            {
                obj.SetActive(true);
            }
        }

        /// <summary>
        /// Only BoxCollider components on direct children are toggled.
        /// </summary>
        public static void ActiveColliders(GameObject imageContainer, bool state)
        {
            List<GameObject> readyobj = GOManager.GetAllChilds(imageContainer);
            
            foreach (GameObject obj in readyobj)
            {
                var col = obj.GetComponent<BoxCollider>();
                if(col != null)
                {
                    col.enabled = state;
                }
            }
        }
        
        /// <summary>
        /// Returns the width and height of the world-space renderer bounds. useNotActive is not
        /// read, and the object must have a Renderer.
        /// </summary>
        public static Vector2 GetSizeObj(GameObject obj, bool useNotActive = false)
        {
			
            return obj.GetComponent<Renderer>().bounds.size; 
        }

        /// <summary>
        /// Unions the renderer bounds of the object and all its descendants. A child result of zero
        /// size centred at the origin counts as nothing found and is skipped. With no renderers at
        /// all, the zero Bounds is returned.
        /// </summary>
        public static Bounds GetBounds(GameObject obj)
        {

            Bounds bounds = new Bounds();
            bool hasBounds = false;
            
            Renderer render = obj.transform.GetComponent<Renderer>();
            if(render != null)
            {
                bounds = render.bounds;
                hasBounds = true;
            }
            
            foreach(Transform child in obj.transform)
            {
                Bounds childBounds = GOManager.GetBounds(child.gameObject);
                if(childBounds.size == Vector3.zero && childBounds.center == Vector3.zero)
                    continue;
                if(hasBounds)
                    bounds.Encapsulate(childBounds);
                else
                    bounds = childBounds;
                hasBounds = true;
            }
            
            return bounds;
        }

        /// <summary>
        /// The z of the min and max points is a found flag (−1 when no mesh was reached), so an
        /// empty hierarchy gives zero size. Example: min (−1,−2) and max (3,4) give (4,6).
        /// </summary>
        public static Vector2 GetSize(GameObject obj, bool useNotActive = false)
        {
            Vector3 minPoint = GOManager.GetMinPositionPoint(obj, useNotActive);
            Vector3 maxPoint = GOManager.GetMaxPositionPoint(obj, useNotActive);

            if(minPoint.z != 0 || maxPoint.z != 0)
                return new Vector2(0, 0);

            return new Vector2(Mathf.Abs(maxPoint.x - minPoint.x), Mathf.Abs(maxPoint.y - minPoint.y));
        }

        /// <summary>
        /// Finds the largest world-space x and y over MeshFilter vertices of the object and,
        /// recursively, its descendants. Inactive objects are skipped unless useNotActive is set.
        /// The result's z is 0 when any vertex was seen and −1 otherwise, so callers can tell an
        /// empty result from a real (0,0).
        /// </summary>
        public static Vector3 GetMaxPositionPoint(GameObject obj, bool useNotActive = false)
        {
            float x = 0;
            float y = 0;
            bool x_status = false;
            bool y_status = false;

            if (obj != null)
            {
                if (obj.activeInHierarchy || useNotActive)
                {

                    MeshFilter mesh = obj.GetComponent<MeshFilter>();

                    if (mesh != null)
                    {
                        Mesh sharedmesh = mesh.sharedMesh;

                        if (sharedmesh != null)
                        {
                            Vector3[] vertices = sharedmesh.vertices;

                            for (int i = 0; i < vertices.Length; i++)
                            {
                                Vector3 pos = obj.transform.TransformPoint (vertices [i]);
                                // The status flag lets the first vertex set the value, so a
                                // hierarchy lying entirely at negative coordinates is not pinned
                                // to 0.
                                if (!x_status || x < pos.x)
                                {                               
                                    x = pos.x;
                                    x_status = true;
                                }
                            
                                if (!y_status || y < pos.y)
                                {
                                    y = pos.y;
                                    y_status = true;
                                }
                            }
                        }
                    }
                }
            }
            
            List<GameObject> childs = GetAllChilds(obj);
            
            foreach (GameObject child in childs)
            {
                if (child.activeInHierarchy || useNotActive)
                {
                    Vector3 pos = GetMaxPositionPoint(child, useNotActive);
                    // Children returning z −1 had no vertices and are ignored.
                    if (pos.z == 0)
                    {
                        if (!x_status || pos.x > x)
                        {                               
                            x = pos.x;
                            x_status = true;
                        }
                        
                        if (!y_status || pos.y > y)
                        {
                            y = pos.y;
                            y_status = true;
                        }
                    }
                }
            }
            
            return new Vector3(x, y, (x_status || y_status) ? 0 : -1);
        }

        /// <summary>
        /// Mirror of GetMaxPositionPoint that takes the smallest x and y. The same z flag marks
        /// whether anything was found.
        /// </summary>
        public static Vector3 GetMinPositionPoint(GameObject obj, bool useNotActive = false)
        {
            float x = 0;
            float y = 0;
            bool x_status = false;
            bool y_status = false;
            
            if (obj != null)
            {
                if (obj.activeInHierarchy || useNotActive)
                {
                    MeshFilter mesh = obj.GetComponent<MeshFilter>();
                    
                    if (mesh != null)
                    {
                        Mesh sharedmesh = mesh.sharedMesh;
                        
                        if (sharedmesh != null)
                        {
                            Vector3[] vertices = sharedmesh.vertices;
                            
                            for (int i = 0; i < vertices.Length; i++)
                            {
                                Vector3 pos = obj.transform.TransformPoint (vertices [i]);
                                if (!x_status || x > pos.x)
                                {                               
                                    x = pos.x;
                                    x_status = true;
                                }
                                
                                if (!y_status || y > pos.y)
                                {
                                    y = pos.y;
                                    y_status = true;
                                }
                            }
                        }
                    }
                }
            }
            
            List<GameObject> childs = GetAllChilds(obj);
            
            foreach (GameObject child in childs)
            {
                if (child.activeInHierarchy || useNotActive)
                {
                    Vector3 pos = GetMinPositionPoint(child, useNotActive);
                    if (pos.z == 0)
                    {
                        if (!x_status || pos.x < x)
                        {                               
                            x = pos.x;
                            x_status = true;
                        }

                        if (!y_status || pos.y < y)
                        {
                            y = pos.y;
                            y_status = true;
                        }
                    }
                }
            }
            
            return new Vector3(x, y, (x_status || y_status) ? 0 : -1);
        }

        public static void SetScale(GameObject container, Vector3 scale)
        {
            if(container == null)
                return;
			
            container.transform.localScale = scale;
        }

        public static void SetPosition(GameObject container, Vector3 position, bool isLocal = true)
        {
            if(container == null)
                return;

            if(isLocal)
                container.transform.localPosition = position;
            else
                container.transform.position = position;
        }

        /// <summary>
        /// Replaces one axis and keeps the other two, as SetX and SetZ do.
        /// </summary>
        public static void SetY(GameObject container, float position, bool isLocal = true)
        {
            if(container == null)
                return;
            
            if(isLocal)
                container.transform.localPosition = new Vector3(container.transform.localPosition.x, position, container.transform.localPosition.z);
            else
                container.transform.position = new Vector3(container.transform.position.x, position, container.transform.position.z);
        }
        public static void SetX(GameObject container, float position, bool isLocal = true)
        {
            if(container == null)
                return;

            if(isLocal)
                container.transform.localPosition = new Vector3(position, container.transform.localPosition.y, container.transform.localPosition.z);
            else
                container.transform.position = new Vector3(position, container.transform.position.y, container.transform.position.z);
        }

        public static void SetZ(GameObject container, float position, bool isLocal = true)
        {
            if(container == null)
                return;
            
            // Only positive infinity is replaced by 0. NaN and negative infinity pass through.
            if(position >= Mathf.Infinity)
                position = 0f;
            
            if(isLocal)
                container.transform.localPosition = new Vector3(container.transform.localPosition.x, container.transform.localPosition.y, position);
            else
                container.transform.position = new Vector3(container.transform.position.x, container.transform.position.y, position);
        }

        public static string GetPrefabPath()
        {
            string path = String.Empty;

            return path;
        }

        /// <summary>
        /// Per-axis absolute difference in world space, not a Euclidean length. Example: (1,5,0)
        /// and (4,2,0) give (3,3,0). A null argument gives the zero vector.
        /// </summary>
        public static Vector3 Distance(GameObject obj1, GameObject obj2)
        {
            if (obj1 == null || obj2 == null)
                return new Vector3();

            Vector3 distance = obj1.transform.position - obj2.transform.position;

            distance = new Vector3(
                Mathf.Abs(distance.x),
                Mathf.Abs(distance.y),
                Mathf.Abs(distance.z)
            );

            return distance;
        }

        /// <summary>
        /// Depth from vertical position: z = 90 + y / LevelManager.LevelHeigh. Example: y = 50 with
        /// a height of 100 gives 90.5.
        /// </summary>
        public static float FixZIndex(Transform obj)
        {
            float deltaZ = obj.position.y / Assets.Scripts.Controllers.Game.LevelManager.LevelHeigh;
            float outZ = 90 + deltaZ;

            return outZ;
        }

        /// <summary>
        /// Same formula, applied to a raw y value.
        /// </summary>
        public static float FixZIndex(float positionY)
        {
            float deltaZ = positionY / Assets.Scripts.Controllers.Game.LevelManager.LevelHeigh;
            float outZ = 90 + deltaZ;

            return outZ;
        }

        public static float FixZIndexOld(Transform obj)
        {
            // Fixed formula 90 + (901 + y) / 900. Example: y = 0 gives about 91.001.
            return (90 + (((900 + (1 + obj.position.y)) / 900)));
        }
    }

    /// <summary>
    /// Host component. Clones appear at the origin with identity rotation and no parent, and null
    /// input is ignored.
    /// </summary>
    class GOScript : MonoBehaviour
    {
        public GameObject InstantiateObject(GameObject prefab)
        {
            if (prefab == null)
                return null;

            Vector3 vec = new Vector3(0f, 0f, 0f);
            Quaternion rot = Quaternion.identity;

            return Instantiate(prefab, vec, rot) as GameObject;
        }

        public void DestroyObject(GameObject obj)
        {
            if (obj == null)
                return;
            
            GameObject.Destroy(obj);
        }
    }
}
