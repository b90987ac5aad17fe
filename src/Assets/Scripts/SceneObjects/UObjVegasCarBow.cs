namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Show car with a bow that the player starts: the sports car, racing 1000 units right.
    /// </summary>
    public class UObjVegasCarBow : UObjVegasCarAi
    {
        protected override float DriveX
        {
            get { return 1000; }
        }
    }
}
