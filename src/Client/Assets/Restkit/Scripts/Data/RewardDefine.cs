using P31RestKit;
using UnityEngine;
using TOS.API.Response;

namespace P31RestKit
{
}
