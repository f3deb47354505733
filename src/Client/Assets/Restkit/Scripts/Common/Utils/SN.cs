using System.Security.Cryptography;
using UnityEngine;

namespace P31RestKit
{
}
