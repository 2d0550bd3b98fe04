/*
 * Maps a reticle name to a fixed string and returns null for any name it does not know.
 */
namespace EzCrosshair
{
    internal static class Images
    {
        // Embedded reticle textures shipped as Base64 PNG data.
        public static string Get(string name)
        {
            // Matching is exact and case-sensitive, so "Plus" or "plus " falls through to default.
            // A null name also reaches default instead of throwing.
            switch (name)
            {
                case "plus":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAK0lEQVR4nGP8//8/AxqACTAiCzKhq8IFqK+QhQHhJnSAIk6SiYxoYoPN1wC5RgcU0AuUbwAAAABJRU5ErkJggg==";
                case "circle":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAYAAADED76LAAABhWlDQ1BJQ0MgUHJvZmlsZQAAeJx9kT1Iw0AcxV9TtaIVBTuIOmSoThZERRylikWwUNoKrTqYXPohNGlIUlwcBdeCgx+LVQcXZ10dXAVB8APEydFJ0UVK/F9SaBHjwXE/3t173L0DhFqJqWbbOKBqlpGMRcVMdkUMvKIbfejAEESJmXo8tZCG5/i6h4+vdxGe5X3uz9Gj5EwG+ETiWaYbFvE68fSmpXPeJw6xoqQQnxOPGXRB4keuyy6/cS44LPDMkJFOzhGHiMVCC8stzIqGSjxFHFZUjfKFjMsK5y3OaqnCGvfkLwzmtOUU12kOI4ZFxJGACBkVbKAECxFaNVJMJGk/6uEfdPwJcsnk2gAjxzzKUCE5fvA/+N2tmZ+ccJOCUaD9xbY/RoDALlCv2vb3sW3XTwD/M3ClNf3lGjDzSXq1qYWPgN5t4OK6qcl7wOUOMPCkS4bkSH6aQj4PvJ/RN2WB/luga9XtrbGP0wcgTV0t3QAHh8BogbLXPN7d2drbv2ca/f0AcCJypllzgSYAAABaSURBVHichY/RCcAgDESfDuMqQpw1ncCZLLhA+tEobSj0wUG4HCEHNwVQYLoO9/ZyABY0VkgBq7XaQkRWSPGTFvHAzPyQgQ7QWtvmY+4AJaV0xifdezX5rHkBA+Q5eLIiGpIAAAAASUVORK5CYII=";
                case "cross":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAwAAAAMCAYAAABWdVznAAAAPElEQVR4nGP8//8/AxYAE2REl2DCphofoL0GFhziGG5H1oDua3TFKPJkOQmn9dhsxGXDf3SnkO0k2msAAAv8CBv+J3ZPAAAAAElFTkSuQmCC";
                case "dot":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAYAAADED76LAAAAZklEQVR4nIXPwQnDQAxE0bfuIBe3YNy4dotwMc41GFyCcogCJiHkg0CMhmHUMhO01mbcvDjxyEzKsGLgqBmYy2zGiIg9i4jYr6YFR35QScvkD1MV2nrv97dY+1Y3v0qu0C5pX2/CE/ZiPhIntsABAAAAAElFTkSuQmCC";
                case "pinhole":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAbklEQVR4nJWQUQ3DMAwFT9NQhEB4mI0RpBCKJSD82IyG+5NMnaK22knvy6cn27BSRm5pQI60W8nM0swu5Qaku6eklJTuvshlNknKiaRzc3k9LT15Ax9gi4i91vod9N6JCIBtOP8d8yM/SefjlocfG0M/Yk1SZxgAAAAASUVORK5CYII=";
                case "star":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAUklEQVR4nI2QUQrAMAxCdWfs7tjC7vj204yRpaNCQFRQYkAJIfgtHinUFnw/KEBAAzpf9OnJFCMr5OrfoCWdkkbhj+k5Nsb1tO/xcvW14PLuw29t+lWwzaChlAAAAABJRU5ErkJggg==";
                case "square":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAYAAACp8Z5+AAAAFklEQVR4nGP8////fwYkwMSABggLAAAGXQQE3kxYjAAAAABJRU5ErkJggg==";
                case "diamond":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAcklEQVR4nJWQywnEMAxEX1KH+9hCUohRGSlt+8hpzgYfjFEuMqxDWJIBgdA89FuYlYBP5F/gmFx3H1AGakQGUnhTpx1okoqkArSopV8oA83MuofMrAecB7wBVVLxi6JzBbaVF3o8+vExf98zmOVmjduHn8G4YXw9M5RzAAAAAElFTkSuQmCC";
                // Names containing a space must be passed with exactly one space between the
                // words.
                case "chunky plus":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAPUlEQVR4nMXOOwoAIAwE0Vnvf+e18IMhKFppFcjwomwDIKkN+ck2ZbPMNRCk5UII38UhpaDLn/84sVNzLVbxsxQK66rOnQAAAABJRU5ErkJggg==";
                case "brackets":
                    return "iVBORw0KGgoAAAANSUhEUgAAACAAAAAWCAYAAAChWZ5EAAAC/ElEQVR4nLWWT0gUYRjGfzO7C1ObNSGJ0KGFDIz8R1fbDkmwtBl0EUWCBVEPeti7UHvZ+wZKRkiCRRp0qG1gICyoDhIEq6symeKIBQNabZAx4Z/tsN+us+um4toDw8x88/H8nnn5vpkXsnIh4UHiEOXxeCTAnT+IhGubIzvgsE5ajJ84jABerzcLcueCrJPGI5ggkniQBFwKhUI1DQ0NfiA5PDz8LpFIlBSitr7W3X6r/TJwPjmZfPt45PEMsJVlyoDMOhKZakj+Jn9Xa6j1Tll5WcvZc2dPlkQHesI9x9Vy9WZrqPW2/4q/SwznmLJzcjQWbQs2B1uAilLBWekv9OxlRaA50BKNRducz/MCNAWaLgn4G2BMi2s/Sg4Q178DT4VnhWDsDBCNRRuBRgAtro31dPbMlArPKtwZntHj+lNx2yhYQGZlbgFHVUWtrzxWWWNMG4vLS8tz9ob9UwTccpopbsW1G8zesDfz7rFlIGV9tT6Zhrno8/lqVEWtBz4Cv3MVCF4PNpDZFUuAecCX3U2m8JYECyhYA9mJkUhkT7fYYKzX+GIYhmUYsQex3r3mC0+zcLxYgCVx7KrA9UAvUAVUBZoDewb4l6+7yMT9SRFn+8AOQPEKnBHHrtKf6/3APDCvv9T798Eq6lusAr5IJMJe6yDcEe6ng/2Agdwa8BWO5yqgvdQSQFqk3DHxEOQT3mnBAjIVkAE7ZacmrV/WdHVN9YWFxYWLilv5AGBv2GtOl8J9vg8dATh1+tRFX7XvjLVqzaTs1BTwB3AhAsiAPGFM3LNS1qaVsvShkaE6RVG8B3pXp9x4Bx4O1Jmrpm6umpsTxsSgALsAV94iHNfH3wMLwFWgO9gcLJkvPLqF54Jg5JQXoC/c90SLa69Kpjp07ca13LUW1171hfueOJ9n/gWOhuT1+Ov7K99WZoGpuc9za5SowbuDf9pD7c9GH43OJhPJt2T+LWkyn33RgbmQUPL6wUNpyVRVldlux3Jb3uPySFDYf/6/prRQefC/qb//SibWbnQAAAAASUVORK5CYII=";
                case "dark diamond":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAABhGlDQ1BJQ0MgUHJvZmlsZQAAeJx9kT1Iw0AcxV9TRSkVBwuKOGRonexiRRxLFYtgobQVWnUwufQLmjQkKS6OgmvBwY/FqoOLs64OroIg+AHi6uKk6CIl/i8ptIjx4Lgf7+497t4BQqvGVLMvDqiaZWSSCTFfWBUHXhFAEKOIICYxU09lF3PwHF/38PH1LsqzvM/9OYaUoskAn0gcZ7phEW8Qz25aOud94hCrSArxOfGUQRckfuS67PIb57LDAs8MGbnMPHGIWCz3sNzDrGKoxDPEYUXVKF/Iu6xw3uKs1hqsc0/+wmBRW8lyneYEklhCCmmIkNFAFTVYiNKqkWIiQ/sJD/+440+TSyZXFYwcC6hDheT4wf/gd7dmKTbtJgUTQP+LbX9EgIFdoN207e9j226fAP5n4Err+ustYO6T9GZXCx8Bw9vAxXVXk/eAyx1g7EmXDMmR/DSFUgl4P6NvKgAjt0Bgze2ts4/TByBHXS3fAAeHwGSZstc93j3Y29u/Zzr9/QAHc3LiC+VReAAAAJNJREFUeJyNkDsOAjEMRMdQI9hF3jsgcQMQNbegpsqF01CCQpcWPQoShLIpGMmN5/lr+hGwkrSXlCXdzeyhVsAABCCVCMCmB52B6O7Z3TMQgQuwrpCX6ghkSXzSVDgAk4ATkNz9C9UonRNwWEh6zRaeaylg+mP0UPccgWvnmCPg7eVj5z3b6lsDu6RdefjNzJ7VewNyVrX/e0ljMwAAAABJRU5ErkJggg==";
                case "outlined plus":
                    return "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAVklEQVR4nN2SMQ7AMAgDz1X//2V3qLqkOKXKFm8IdIITIsdDrWromACwjT1yfgA62QBw8radUs4J8JfpFEnrJ4jJCc9mUvlDwO0gddc/sZMNAFlvU+IFejsTGMmz0YEAAAAASUVORK5CYII=";
                // Callers get null for an unknown name and must check for it before using the
                // result.
                default:
                    return null;
            }
        }
    }
}
