/*
 * Base for the IK components: the LateUpdate hook hands each frame's work to the subclass's
 * SolverUpdate.
 */
using UnityEngine;

namespace DrateRio.IK
{
    /// <summary>
    /// IK解决者的基类，每帧在动画之后更新
    /// </summary>
    public abstract class Solver : MonoBehaviour
    {
        private void LateUpdate() => SolverUpdate();

        protected abstract void SolverUpdate();
    }
}
