using UnityEngine;

namespace P31RestKit
{
}
