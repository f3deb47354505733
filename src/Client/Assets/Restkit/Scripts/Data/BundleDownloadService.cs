using UnityEngine;
using P31RestKit;

namespace P31RestKit
{
}
