/*
 * Pairs a Staffer with a Task, holding both with no further behavior.
 */
using System.Threading.Tasks;

namespace Syteria.Cores
{
    class StafferTask
    {
        public Staffer Staffer { get; set; }

        public Task Task { get; set; }
    }
}
