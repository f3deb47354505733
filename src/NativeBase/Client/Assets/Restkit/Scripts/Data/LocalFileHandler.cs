using UnityEngine;
using EasyDriveU.Script;

namespace P31RestKit
{
}
