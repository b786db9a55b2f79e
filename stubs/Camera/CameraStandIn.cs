// Stand-in for the camera device behind a camera tool (issue: camera mode); no real camera here.
namespace BelnoTor.Camera { }
