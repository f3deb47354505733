using P31RestKit;
using UnityEngine;

namespace P31RestKit
{
}
