using UnityEngine;

namespace OBDEZA
{
}
