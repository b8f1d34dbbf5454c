using UnityEngine;

using ICSharpCode;
