using UnityEngine;
using P31RestKit;

namespace TOS.Manager
{
}
