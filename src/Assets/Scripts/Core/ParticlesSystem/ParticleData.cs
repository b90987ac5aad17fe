/*
 * Holds a particle's settings and its running state in one serializable object: how long it lives,
 * its size, rotation, gravity, floor, speed, color keys and flip options, plus working values such
 * as the current color, speeds and child sprite and mesh lists. Enum fields select the mode for
 * each group of settings, and shared static readonly defaults feed the field initializers.
 * CloneObject loads one instance from another by copying field by field. Clear drops the object
 * references and empties the child lists, and a later CloneObject call sets all of them again.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utilites.MeshGenerator;
using UnityEngine;


namespace Assets.Scripts.Core.ParticlesSystem
{
    /// <summary>
    /// System.Serializable lets Unity save and show the public fields of this class. It also means
    /// the field initializers below supply the defaults for a new instance.
    /// </summary>
    [Serializable]
    public class ParticleData
    {

        public bool NeedInitialization = true;
        /// <summary>
        /// The body is empty, so every default comes from the field initializers.
        /// </summary>
        public ParticleData()
        {


        }

        public bool IsEmitter;
        public bool IsMesh;
        public int PrewarmFrames = 0;
        public int SpriteVariation = 1;
        public int _countVariation = 0;
        public GameObject[] sprite;
        public Material renderMaterial;
        public int ColorKeysCount = 2;

        /// <summary>
        /// The initializer builds four entries, all defaultColor (opaque white). ColorKeysCount is
        /// a separate field with its own default of 2, and CloneObject copies both of them.
        /// </summary>
        public Color32[] ColorKeys = new Color32[]
        {
            defaultColor,
            defaultColor,
            defaultColor,
            defaultColor,
        };

        public ParticleData.ParticleLifeE ParticleLifeType;
        public Vector2 ParticleLife = new Vector2(100, 100);
        public float ParticleLifeFloat;
        public Vector2 ParticleSize = _vector2One;
        public Vector2 ParticleRandomSize = _vector2Zero;
        public ParticleData.StartScaleE StartScaleType;
        public Vector3 ParticleStartRotation;
        public Vector3 RandomAngle;
        public Vector2 EmmiterStartRotation = _vector2Zero;
        public ParticleData.PartcStartRotationE StartRotationType;
        public Vector2 ParticleRandomStart = _vector2Zero;
        public bool LocalOffsetPosition;
		
        public Vector3 ParticleRotationSpeed;
        public Vector3 ParticleScaleSpeed;
        /// <summary>
        /// This curve runs linearly from (time 0, value 1) to (time 1, value 1), so it evaluates to
        /// 1 at every point in that range. For example, time 0.5 gives 1.
        /// </summary>
        public AnimationCurve TimeFactor = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);
        public AnimationCurve ScaleCurveX;
        public AnimationCurve ScaleCurveY;
        public ParticleData.ScaleParticleE ScaleParticleType;
        public float GravityFloat;
        public float GravityIncVal;
        public AnimationCurve Gravity;
        public ParticleData.GravityEnum GravityType;
        public float ParticleFloorVal;
        public Vector2 ParticleFloor = _vector2Zero;
        public ParticleData.PartcFloorE FloorParticleType;
        public ParticleData.SpeedEnum SpeedType;
        public float SpeedFloat = 1f;
        public float SpeedYFloat = 1f;
        public Vector3 ParticleSpeedVec;
        public Vector2 MiMaxSpeedVector = _vector2Zero;
        public bool SortByFirst = false;
        public AnimationCurve ParticleSpeed;
        public float SpeedValue;
        public bool autoRotate;

        public bool AutoRotateUpdate = false;
        public float AutoRotateUpdateTime = 1f;


        public bool FlipEmitter = false;
        public bool LockFlipParticle = false;
        public bool LockFlipEmmiter = false;
        public bool LockParticleAngle = false;
        public float FlipAngle = 0.0f;

        public tk2dBaseSprite _sprite = null;
        public GeneratedMesh Mesh = null;
        public List<tk2dBaseSprite> SpriteChildList = new List<tk2dBaseSprite>();
        public List<GeneratedMesh> MeshChildList = new List<GeneratedMesh>();

        public float LifeOnePercent = 5;
        public float LifeCurrPercent = 5;

        public bool LockFlip = false;

        public bool UseTweenAsUpdate = false;

        public Vector4 ColorSpeed = new Vector4(0, 0, 0, 0);
        public float _colorKeyUnit = 0.0f;
        public int curKeyColor = -1;
        public Color32 currColor;

        public Vector3 RotationSpeed = new Vector3(0, 0, 0);
        public Vector3 ScaleSpeed = new Vector3(0, 0, 0);

        public float ZOrder;

        public float AutoRotateAngleMod = 1.0f;

        public Vector3 _previousRotationHolder = Vector3.zero;
        public bool Fliped = false;
        public bool DestroyOnBorder = false;

        public float Speed;
        public AnimationCurve GravityCurve;
        public float ScaleFloatX;
        public float ScaleFloatY;
        public Vector2 _scaleSpeedCurve = _vector2Zero;


        public Vector3 SpeedVector;
        public ZennerelEmitter ParentEmitter;

        /// <summary>
        /// Static fields are initialized before the first instance is built. That means the
        /// instance initializers that read _vector2Zero, _vector2One and defaultColor always see
        /// the values set here.
        /// </summary>
        private static readonly Vector2 _vector2Zero = Vector2.zero;
        private static readonly Vector2 _vector2One = Vector2.one;
        public static readonly Color32 defaultColor = new Color32(255, 255, 255, 255);

        /// <summary>
        /// Copies all from data
        /// </summary>
        /// <param name="data"></param>
        public void CloneObject(ParticleData data)
        {
            // Copies every field except NeedInitialization, which keeps whatever value this
            // instance already has. Value-type fields (bool, int, float, Vector2/3/4, Color32 and
            // the enums) are copied by value. Class-type fields are copied as references.
            IsEmitter = data.IsEmitter;
            IsMesh = data.IsMesh;

            PrewarmFrames = data.PrewarmFrames;
            SpriteVariation = data.SpriteVariation;
            _countVariation = data._countVariation;

            // The GameObject array is shared with the source, not duplicated, so changing its
            // elements affects both instances.
            sprite = data.sprite;
            renderMaterial = data.renderMaterial;

            ColorKeysCount = data.ColorKeysCount;
            // ColorKeys ends up as the same array as data.ColorKeys. Writing into one instance's
            // keys changes the other's.
            ColorKeys = data.ColorKeys;

            ParticleLifeType = data.ParticleLifeType;
            ParticleLife = data.ParticleLife;
            ParticleLifeFloat = data.ParticleLifeFloat;

            ParticleSize = data.ParticleSize;
            ParticleRandomSize = data.ParticleRandomSize;
            StartScaleType = data.StartScaleType;

            ParticleStartRotation = data.ParticleStartRotation;
            RandomAngle = data.RandomAngle;
            EmmiterStartRotation = data.EmmiterStartRotation;
            StartRotationType = data.StartRotationType;
            ParticleRandomStart = data.ParticleRandomStart;
            LocalOffsetPosition = data.LocalOffsetPosition;

            ParticleRotationSpeed = data.ParticleRotationSpeed;
            ParticleScaleSpeed = data.ParticleScaleSpeed;
            // AnimationCurve is a class, so this instance and the source share TimeFactor,
            // ScaleCurveX, ScaleCurveY, Gravity, ParticleSpeed and GravityCurve. Editing a key on
            // a shared curve shows up in both instances.
            TimeFactor = data.TimeFactor;
            ScaleCurveX = data.ScaleCurveX;
            ScaleCurveY = data.ScaleCurveY;
            ScaleParticleType = data.ScaleParticleType;

         
            GravityFloat = data.GravityFloat;
            GravityIncVal = data.GravityIncVal;
            Gravity = data.Gravity;
            GravityType = data.GravityType;

            ParticleFloorVal = data.ParticleFloorVal;
            ParticleFloor = data.ParticleFloor;
            FloorParticleType = data.FloorParticleType;

            SpeedType = data.SpeedType;
            ParticleSpeedVec = data.ParticleSpeedVec;
            SortByFirst = data.SortByFirst;
            ParticleSpeed = data.ParticleSpeed;
            SpeedValue = data.SpeedValue;
            SpeedFloat = data.SpeedFloat;
            SpeedYFloat = data.SpeedYFloat;
            MiMaxSpeedVector = data.MiMaxSpeedVector;


            autoRotate = data.autoRotate;
            AutoRotateUpdate = data.AutoRotateUpdate;
            AutoRotateUpdateTime = data.AutoRotateUpdateTime;

            FlipEmitter = data.FlipEmitter;
            LockFlipParticle = data.LockFlipParticle;
            LockFlipEmmiter = data.LockFlipEmmiter;
            LockParticleAngle = data.LockParticleAngle;
            FlipAngle = data.FlipAngle;

            _sprite = data._sprite;
            Mesh = data.Mesh;
            // Both child lists are rebuilt as new lists that hold the same elements as the source.
            // Adding, removing or clearing entries here later leaves data's lists unchanged, but
            // the tk2dBaseSprite and GeneratedMesh objects in them are still shared.
            SpriteChildList = new List<tk2dBaseSprite>(data.SpriteChildList);
            MeshChildList = new List<GeneratedMesh>(data.MeshChildList);
            LifeOnePercent = data.LifeOnePercent;
            LifeCurrPercent = data.LifeCurrPercent;

            LockFlip = data.LockFlip;

            UseTweenAsUpdate = data.UseTweenAsUpdate;

            ColorSpeed = data.ColorSpeed;
            _colorKeyUnit = data._colorKeyUnit;
            curKeyColor = data.curKeyColor;
            currColor = data.currColor;

            RotationSpeed = data.RotationSpeed;
            ScaleSpeed = data.ScaleSpeed;

            ZOrder = data.ZOrder;
            Fliped = data.Fliped;
            DestroyOnBorder = data.DestroyOnBorder;

            Speed = data.Speed;
            AutoRotateAngleMod = data.AutoRotateAngleMod;
            _previousRotationHolder = data._previousRotationHolder;


            GravityCurve = data.GravityCurve;
            ScaleFloatX = data.ScaleFloatX;
            ScaleFloatY = data.ScaleFloatY;
            _scaleSpeedCurve = data._scaleSpeedCurve;
            SpeedVector = data.SpeedVector;
            // ParentEmitter is copied as a reference, so the clone points to the same emitter as
            // the source.
            ParentEmitter = data.ParentEmitter;
        }


        /// <summary>
        /// Only releases references. Value fields such as the speeds, colors, flags and ZOrder keep
        /// their last values. Any code that reads ColorKeys, sprite or Mesh after this call gets
        /// null until the fields are set again, for example by CloneObject.
        /// </summary>
        public void Clear()
        {
            // Clear is called on the list objects this instance holds. After CloneObject these
            // lists belong to this instance alone, so the source instance's lists stay intact.
            SpriteChildList.Clear();
            MeshChildList.Clear();
            sprite = null;
            renderMaterial = null;
            // Setting this reference to null does not touch an array that was shared through
            // CloneObject. The other instance still holds its own reference to it.
            ColorKeys = null;
            _sprite = null;
            ParentEmitter = null;
            Mesh = null;

        }


        public enum FLipByEnum
        {
            X,
            Y,
            XY
        }

        /// <summary>
        /// Disabled, Float or Curve, stored in GravityType. CloneObject copies it together with
        /// GravityFloat, GravityIncVal and the Gravity curve.
        /// </summary>
        public enum GravityEnum
        {
            Disabled,
            Float,
            Curve,
        }

        public enum PartcFloorE
        {
            Disabled,
            Normal,
            Random
        }

        public enum PartcStartRotationE
        {
            Normal,
            Random
        }

        public enum ParticleLifeE
        {
            Normal,
            Random
        }

        /// <summary>
        /// The scale mode, stored in ScaleParticleType. CloneObject copies it together with
        /// ScaleCurveX, ScaleCurveY, ScaleFloatX and ScaleFloatY.
        /// </summary>
        public enum ScaleParticleE
        {
            Normal,
            CurveXY,
            CurveSingle,
            Relative
        }

        /// <summary>
        /// Disabled, Float or Curve, stored in SpeedType. CloneObject copies it together with
        /// SpeedFloat, SpeedYFloat and the ParticleSpeed curve.
        /// </summary>
        public enum SpeedEnum
        {
            Disabled,
            Float,
            Curve
        }

        public enum StartScaleE
        {
            Normal,
            Random
        }
    }
}
