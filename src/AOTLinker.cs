/*
 * A component method that only constructs three Behavior Designer manager types and discards them,
 * so the build holds a direct reference to each.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
public class AOTLinker : MonoBehaviour
{
    #region AOT 报错解决方法
    /// <summary>
    /// 调用方法实现aot报错Linker
    /// </summary>
    public void Linker()
    {
        BehaviorManager.BehaviorTree a = new BehaviorManager.BehaviorTree();
        BehaviorManager.TaskAddData b = new BehaviorManager.TaskAddData();
        // The nested type is constructed separately, because constructing TaskAddData does not
        // itself reference InheritedFieldValue.
        BehaviorManager.TaskAddData.InheritedFieldValue c = new BehaviorManager.TaskAddData.InheritedFieldValue();
    }
    #endregion
}
