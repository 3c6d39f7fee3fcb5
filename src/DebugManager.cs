/*
 * Empty singleton component; everything it has comes from IMonoSingleton.
 */
using UnityEngine;

namespace cynotor
{
public class DebugManager : IMonoSingleton<DebugManager>
{
}
}
