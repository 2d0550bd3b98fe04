/*
 * Maps a shape name to one fixed encoded-text constant through a single string switch, and gives
 * null for any other name, including a null argument. The class keeps no fields and no state, so
 * calls can come in any order and from any place, and the same name always returns the same
 * literal. Matching is exact, ordinal and case-sensitive. Spaces, digits and letter case all
 * count, so a caller must pass the key spelled just as it appears in a case label. The strings are
 * returned as they are, and nothing here checks or converts their contents.
 */
namespace EzCrosshair
{
    /// <summary>
    /// The class is static and has no fields, so nothing is kept between lookups. No setup call is
    /// needed before the first use, and one lookup never changes the result of another.
    /// </summary>
    internal static class Images
    {
        /// <summary>
        /// Returns the literal under the matching case label, or null when no label matches. For
        /// example, "dot" returns the string stored under that label. "Dot", " dot" and "dot " each
        /// return null, because the comparison trims nothing and ignores no case.
        /// </summary>
        public static string Get(string name)
        {
            // A switch on a string compares with ordinary string equality. A null name matches no
            // label, so it reaches the default branch and returns null instead of throwing.
            switch (name)
            {
                // Every case returns at once, so the order of the labels does not change any
                // result. C# rejects duplicate case labels, so a new shape that reuses an existing
                // name fails to compile. It cannot quietly hide the earlier entry.
                case "brackets":
                    return "iVBORw0KGgoAAAANSUhEUgAAACAAAAAWCAYAAAChWZ5EAAABsUlEQVR4XuWWoU8DMRTGP2BiEoEgFwRJJxA4JBZxAhLEBH5BkC1hgj8DcSRbINk/gJiABHECJBKHOLEmiOUygUBObAl5l/dKO7al26rgS5o0u/b3vX1t7wr8d61NBqBzvQWgCuBBRWoQIiCd620ApwC6KlKfNnN9isEtULROCHMWsYTryClA5zrmf096DViAsKrsYTSZwCU/+QBwHbAAYhGTJB6FTAE61zsAKAFSW0VqFKoAZrWZF7OXWwCAI8vwfpZ5uVTemNdmzQMcpvGyl+CAJ/dUpPpzQEuJmT2eLF5OAXv88N3HIblLGlk/y7JBliWdpOEzBzBs8XIKKDHkywcWH8dkWqEWnxR9HwlbvH46C6vMM4YLz3Rk7wHZ9Zs+yPQxbQHFmvbSp6LvI2GbE2aiAJDxSdj3ITVrzRZq8DUWCZu8CtkJvPFvFfuchhIzac+QxMtJ4NkyO5v1JhyOhuMliyKmyHiZBPicpjyirnNtL89KYladIan9npn8FtzwoF0AVyu5uiIWMUni8WsPUAqUQJcHHgYsQFh0H5CUC02L+QLAC11IAhZwLheSgMw/om9Q7m1ZK7JOsgAAAABJRU5ErkJggg==";
                case "chunky plus":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAPUlEQVR4nMXOOwoAIAwE0Vnvf+e18IMhKFppFcjwomwDIKkN+ck2ZbPMNRCk5UII38UhpaDLn/84sVNzLVbxsxQK66rOnQAAAABJRU5ErkJggg==";
                case "circle":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAYAAADED76LAAABhWlDQ1BJQ0MgUHJvZmlsZQAAeJx9kT1Iw0AcxV9TtaIVBTuIOmSoThZERRylikWwUNoKrTqYXPohNGlIUlwcBdeCgx+LVQcXZ10dXAVB8APEydFJ0UVK/F9SaBHjwXE/3t173L0DhFqJqWbbOKBqlpGMRcVMdkUMvKIbfejAEESJmXo8tZCG5/i6h4+vdxGe5X3uz9Gj5EwG+ETiWaYbFvE68fSmpXPeJw6xoqQQnxOPGXRB4keuyy6/cS44LPDMkJFOzhGHiMVCC8stzIqGSjxFHFZUjfKFjMsK5y3OaqnCGvfkLwzmtOUU12kOI4ZFxJGACBkVbKAECxFaNVJMJGk/6uEfdPwJcsnk2gAjxzzKUCE5fvA/+N2tmZ+ccJOCUaD9xbY/RoDALlCv2vb3sW3XTwD/M3ClNf3lGjDzSXq1qYWPgN5t4OK6qcl7wOUOMPCkS4bkSH6aQj4PvJ/RN2WB/luga9XtrbGP0wcgTV0t3QAHh8BogbLXPN7d2drbv2ca/f0AcCJypllzgSYAAABaSURBVHichY/RCcAgDESfDuMqQpw1ncCZLLhA+tEobSj0wUG4HCEHNwVQYLoO9/ZyABY0VkgBq7XaQkRWSPGTFvHAzPyQgQ7QWtvmY+4AJaV0xifdezX5rHkBA+Q5eLIiGpIAAAAASUVORK5CYII=";
                case "cross":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAwAAAAMCAYAAABWdVznAAAAPElEQVR4nGP8//8/AxYAE2REl2DCphofoL0GFhziGG5H1oDua3TFKPJkOQmn9dhsxGXDf3SnkO0k2msAAAv8CBv+J3ZPAAAAAElFTkSuQmCC";
                // "dark diamond" and "diamond" are two separate keys with two separate strings.
                // Matching one never returns the other.
                case "dark diamond":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAABhGlDQ1BJQ0MgUHJvZmlsZQAAeJx9kT1Iw0AcxV9TRSkVBwuKOGRonexiRRxLFYtgobQVWnUwufQLmjQkKS6OgmvBwY/FqoOLs64OroIg+AHi6uKk6CIl/i8ptIjx4Lgf7+497t4BQqvGVLMvDqiaZWSSCTFfWBUHXhFAEKOIICYxU09lF3PwHF/38PH1LsqzvM/9OYaUoskAn0gcZ7phEW8Qz25aOud94hCrSArxOfGUQRckfuS67PIb57LDAs8MGbnMPHGIWCz3sNzDrGKoxDPEYUXVKF/Iu6xw3uKs1hqsc0/+wmBRW8lyneYEklhCCmmIkNFAFTVYiNKqkWIiQ/sJD/+440+TSyZXFYwcC6hDheT4wf/gd7dmKTbtJgUTQP+LbX9EgIFdoN207e9j226fAP5n4Err+ustYO6T9GZXCx8Bw9vAxXVXk/eAyx1g7EmXDMmR/DSFUgl4P6NvKgAjt0Bgze2ts4/TByBHXS3fAAeHwGSZstc93j3Y29u/Zzr9/QAHc3LiC+VReAAAAJNJREFUeJyNkDsOAjEMRMdQI9hF3jsgcQMQNbegpsqF01CCQpcWPQoShLIpGMmN5/lr+hGwkrSXlCXdzeyhVsAABCCVCMCmB52B6O7Z3TMQgQuwrpCX6ghkSXzSVDgAk4ATkNz9C9UonRNwWEh6zRaeaylg+mP0UPccgWvnmCPg7eVj5z3b6lsDu6RdefjNzJ7VewNyVrX/e0ljMwAAAABJRU5ErkJggg==";
                case "diamond":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAcklEQVR4nJWQywnEMAxEX1KH+9hCUohRGSlt+8hpzgYfjFEuMqxDWJIBgdA89FuYlYBP5F/gmFx3H1AGakQGUnhTpx1okoqkArSopV8oA83MuofMrAecB7wBVVLxi6JzBbaVF3o8+vExf98zmOVmjduHn8G4YXw9M5RzAAAAAElFTkSuQmCC";
                case "dot":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAYAAADED76LAAAAZklEQVR4nIXPwQnDQAxE0bfuIBe3YNy4dotwMc41GFyCcogCJiHkg0CMhmHUMhO01mbcvDjxyEzKsGLgqBmYy2zGiIg9i4jYr6YFR35QScvkD1MV2nrv97dY+1Y3v0qu0C5pX2/CE/ZiPhIntsABAAAAAElFTkSuQmCC";
                case "outlined plus":
                    return "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAVklEQVR4nN2SMQ7AMAgDz1X//2V3qLqkOKXKFm8IdIITIsdDrWromACwjT1yfgA62QBw8radUs4J8JfpFEnrJ4jJCc9mUvlDwO0gddc/sZMNAFlvU+IFejsTGMmz0YEAAAAASUVORK5CYII=";
                case "pinhole":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAbklEQVR4nJWQUQ3DMAwFT9NQhEB4mI0RpBCKJSD82IyG+5NMnaK22knvy6cn27BSRm5pQI60W8nM0swu5Qaku6eklJTuvshlNknKiaRzc3k9LT15Ax9gi4i91vod9N6JCIBtOP8d8yM/SefjlocfG0M/Yk1SZxgAAAAASUVORK5CYII=";
                case "plus":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAK0lEQVR4nGP8//8/AxqACTAiCzKhq8IFqK+QhQHhJnSAIk6SiYxoYoPN1wC5RgcU0AuUbwAAAABJRU5ErkJggg==";
                case "square":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAYAAACp8Z5+AAAAFklEQVR4nGP8////fwYkwMSABggLAAAGXQQE3kxYjAAAAABJRU5ErkJggg==";
                case "star":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAWElEQVR4XmP8//8/AxpogPJhNASAFCLhkP8IAGLD5ZjQTAtB4iOz4SaCdK9AMg0GQGJgk0FGN2BRgA4a0K3GDaAOJspqZF8juxPExunrNUh2I7MZGIkNcABIp7pB709GGgAAAABJRU5ErkJggg==";
                // The label is matched exactly as written. "A4" with a capital letter returns
                // null.
                case "a4":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAUklEQVR42oWQQRLAIAgDN4z//3J6aIvKUJvjCqwT2TZ3RB8DRAXdEMB4LiWQlIYpQ+NHmzy3lku721b94zGj0bQtxDR4aWrCd1HlVV/1xGFoYxcNHyYE5LFxYQAAAABJRU5ErkJggg==";
                case "aech sharpdotx":
                    return "iVBORw0KGgoAAAANSUhEUgAAAA0AAAANCAYAAABy6+R8AAAARklEQVR42mNkwA5ykdiTGYgAuQwMDP+RcC6pGghqhGtABvg0otiAQxOKRqw2oANkjUwMZACyNJHtJ7JDj+x4IjpFMJKT9gAK3H090crmzQAAAABJRU5ErkJggg==";
                // Labels that begin with the same word, such as "circle" and "circle open", are
                // separate keys. Nothing matches on a prefix or on part of a name, so "circle op"
                // returns null.
                case "circle open":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAwAAAAMCAYAAABWdVznAAAAc0lEQVR42pVSMRKAIAxLPCff4sCKs892htWBt7jWwdMrpZxHptKSJi0QCiKyADhQYyd5vQc6F6Mh5IYoIkn+kQBggo+sOivLJXjdk5qpqVmFTHL7BnziSqlnqQtLiNaSszXfq58rYe4oRy9Jrufww3H0a9w1lp4od5gjaAAAAABJRU5ErkJggg==";
                case "clover ascended":
                    return "iVBORw0KGgoAAAANSUhEUgAAABIAAAASCAYAAABWzo5XAAAA00lEQVR42sWUPQoCQQyF31sE6y3XG2jp4WSPIJ7FI3iGLcfGere0tvosjLDK/iMYCEyS4WXmvRBpxIACKMbueQTkKGkXYbJdaq4BJyBJ4hWSgNMSoMsbpAV26bufDWBtJub6gYCzpLyjlEetn+z4/z665pJy2+uvBg9J9/BaUmX78KFOm9ipHgIcJWkVM7KzvZ0riO0tcAOKTD+yzHYjKQHXBSNyjUFtVvHEEsiAegHZ5VCnM9B0kNv0yT8ElrpUWjLZ9cTcKFDVFiDO1f/WyNzF9gRyZq/55vufWQAAAABJRU5ErkJggg==";
                // "clover ascended small" must be given in full. If the last word is dropped, the
                // lookup reaches the "clover ascended" entry instead.
                case "clover ascended small":
                    return "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAwklEQVR42r2T0WkDMRBEZ5Y0cdeB85nigkswruW+/O0a7lPXgd3F2/zIIBvZviMkAwLBzizS7Kz0AsAADK84flbIzENmfkqS7WJ7r7UAjkCRlJISKMBxS4PzTdw0Ofe40RFPksYOd6y1vgf1iV+SRts724+eKDMXSRdJc0R83xnW/vndAUpmHtpRndaKmyYnYAj9EhERV9sFWDZMabFdIuL6UYOyBwK4rDXxabCAqWdoDdP090GqmFtP6n3+v2Xass4/95jCWG55hZcAAAAASUVORK5CYII=";
                // This "default" is an ordinary string label, not the switch's default branch.
                // Only the exact text "default" reaches it. Names that match nothing go to the
                // fallback at the end of the switch, so editing this label does not change what
                // unknown names return.
                case "default":
                    return "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAALElEQVR42mNgwAP+QwE+NUwMFIJRA6gAGHFFEyMjIyN6lA5OLzCMpsRBYAAAPwsYBG8/hwMAAAAASUVORK5CYII=";
                // The single space is part of the key. "default2" and "default  2" with two spaces
                // both return null.
                case "default 2":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAYElEQVR42p1QsQ2AMAyLrdzBCpdxFHfByh9UJWUBQV0xgKfIjhw7ZoJyQnnI0liJwHTNfAoRYTnvFq3h7aRuylPzzMtatpSK5nZ1GfrOSDZXCaAq5O4gCSmFf60/4e3hB9zwPm/toPcjAAAAAElFTkSuQmCC";
                case "donk":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAYAAAAGCAYAAADgzO9IAAAAIklEQVR42mNggIL/UADjMzHgAIwwVYyMjIwwnXh1MJBsBwBAVhf0xVblpQAAAABJRU5ErkJggg==";
                // Only the numbered forms "fatcross 2" and "fatcross 3" exist as labels. The bare
                // name "fatcross" falls through to null.
                case "fatcross 2":
                    return "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAgklEQVR42q2T0QmEQAxEn9vF2YYN2MY2uFuG14BtaBnjz4Jw7kA8HcjPIxnCkCAJU0Wniutzw1lX5V5voq8xyKzBFGTW4BNkDJIAcltxao2zMf4CO7ACG1B/076rMqit8K8SD5WA+mC+vhJir5ZOYMudS9yDzBqsQWYNtiCz3xh+5wMFFypxUw5fKgAAAABJRU5ErkJggg==";
                case "fatcross 3":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAwAAAAMCAYAAABWdVznAAAAW0lEQVR42p2SwQ3AMAgDXebrNlmDbJM/o7mvqoQEtfQkPmCBEYAkQigfNNajuHGleY1g5sTKnHOdjTl2T4qe39CDJFFAUEQA9IK+/1rahyXi9A5jY2Ps7vD5NS4fMS6FBnmPbQAAAABJRU5ErkJggg==";
                case "freak":
                    return "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAATklEQVR42mNkwA7+4xBnRBdgYqAQ4DXg////DP///yffAIpdQAxgwRNgRAUuxS5ghJlKKLAwNDIyUtkFuKIR2TaaxQLj4E3KxAbiwOZGAHKyExjrv0RRAAAAAElFTkSuQmCC";
                // The unit suffix belongs to the key. "gap 4" or "gap 4px " with a trailing space
                // returns null.
                case "gap 4px":
                    return "iVBORw0KGgoAAAANSUhEUgAAABQAAAAUCAYAAACNiR0NAAAATklEQVR42mNkIAz+o/EZ8SlmYiDGxP//Gf7//0+MUuIMJAUMfgMZqR0pgx8wYvESsV7Dqo8Fls5QTGIkLpiw6WMa9F4eGrE8WtoM99IGAIA1Gg/IDNCIAAAAAElFTkSuQmCC";
                case "hash":
                    return "iVBORw0KGgoAAAANSUhEUgAAABIAAAASCAYAAABWzo5XAAAATklEQVR42mNkwA/+o/EZcSlkYiBk0v//DP///yekjLBBxIJRgwgDRixRTBZggUUxVlsYGZHTzn986gaf1xgJJ+z/2Lw5miAHOmVTpWADALDlFRo6N6ZCAAAAAElFTkSuQmCC";
                case "lmb dot":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAYAAAAGCAYAAADgzO9IAAAALUlEQVR42nWNMQoAMBDCov//sx3aAztcphAQxSX8SBOTvCIA3LHdLLjn7drOD4LjDAkR2wqmAAAAAElFTkSuQmCC";
                case "lmb plus":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAAQ0lEQVR42p2QwQoAIAhDfdH///I6hIfMRNpJYeyNYacUfvwYFp2SSdGfGF+aCS6twqapTAP6aCLa04GrI1/zVOjW4At2EhMMYJYx3gAAAABJRU5ErkJggg==";
                case "lmb smol plus":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAYAAADED76LAAAAPElEQVR42oWPQQoAIBACnej/X7ZDRCss5XEZdUVXVgpJGvViW3Zys3FGItvYM0BWtFCtOElA/MBrBb+ZC5wMEwgfmwGyAAAAAElFTkSuQmCC";
                case "opcross":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAYAAACNMs+9AAAASUlEQVR42o2QSxIAIAhCw/vfmVZUfrJcKcM8FQxfDDPUWGNymkWB5CCZzHYhJTJkDJR9JJBubAtxtcginc/gB4hHPCtLq8KttAlBbhYHC8EApQAAAABJRU5ErkJggg==";
                case "op dot":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAYAAAAGCAYAAADgzO9IAAAALElEQVR42mNkgID/DKiAkRGLIAMDAwMDE4zx//9/hv///2NKoAO8RjFi0wAARecJBFFrHsQAAAAASUVORK5CYII=";
                case "pop dot":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAYAAACp8Z5+AAAAJElEQVR42nXLsQ0AMAzDMLr//+wOKbKVgEYx+hK0LUji+NjlAjgBB/+BdYwWAAAAAElFTkSuQmCC";
                // Each of the "prilika" labels has several parts separated by spaces, and the
                // whole text must match. For example, "prilika 1aa" returns this entry, but
                // "prilika 1" is not a label and returns null.
                case "prilika 1aa":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAwAAAAMCAYAAABWdVznAAAAfklEQVR42p2SwQ3DIBAE55ImXAYl7DPPlHCd5cpII/nzzJMO7A+gWLZR7JGQELqFXe6MLRPwqPs38GXABDgw1+X1bFzcGIl6saQukLQR3X88vyTh7qSUADAzSinknJ/Ap+VZ2TiivXTjAiv/EdFvjYjdHKdCX/7WvxtnZ0djAQTifidEfGOwAAAAAElFTkSuQmCC";
                // The space between "2" and "2inverted" belongs to the key. "prilika 2inverted"
                // does not match this label or any other one.
                case "prilika 2 2inverted":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAwAAAAMCAYAAABWdVznAAAAqElEQVR42pVSsQ3DMAxjMnr3rOxackAA54gc4E/0UI7I0N39iB1qGW7TDibAQTYlgbQnkuiwVm61fgB4Vr5B0plLKfxGPcuua2IXmBlVlapKM+t7szesPllVCeCDqtpvWtt0M2uiGGMjgH5Tnt3geZ4AgBhjHwJEBNd1ebnNGMRco8NxHLfLEAKWZcG+72gx/zItIhQRppSYUrqZvsXqwn+xDj3cNPo1XjbtBijKF0yLAAAAAElFTkSuQmCC";
                case "prilika 3inverted":
                    return "iVBORw0KGgoAAAANSUhEUgAAABIAAAASCAYAAABWzo5XAAAAg0lEQVR42uWUSwrAIBBDk+K9oyefbmqxMv6Ki0IDgsoQ9UUFBrJLo7owMokx3n2SxKrMzCQZAANgkro7O7BJ3zMKJZNZduU4BxDqdHryau4063RWW05zHyOS7PFJKQEAJDWPS5IhA/PMaiYeowfscmKUYuuZ/OFmeyxKTjmd1yvNfmwn33Zvbx84hdEAAAAASUVORK5CYII=";
                case "prilika 5 2invertedaa":
                    return "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAA3klEQVR42qWSvY3DMAxGnw8ZQUW2sAdQoTKlvIEzmbKBW3di4QGiziNcoR14jen8nHBFjgABCuQjSH3sVJWGnYHLHi/A968KVW35pA+bWjVNKOesMUaNMWrOuQmf3gYYLKi10sjd7fEMTgAikkTkAEUEIIUQrjt8M/AMXEQkWWEp5QBLKdY4AYQQAJZOVScgjeNIrfXFAZxzLz7PM8D1iw+tU9XmqOu6AuC9p+97G5F91+W0i3uzhO2ybRvAAe0A9jnvGg6mo/devffPOg5/6Xg3LZ1zNHL/P7nu0yP/ATGlBGYRBi2SAAAAAElFTkSuQmCC";
                case "prilika 6 2aa":
                    return "iVBORw0KGgoAAAANSUhEUgAAABYAAAAWCAYAAADEtGw7AAAAo0lEQVR42u2VwQ3DMAhFH1VH8CEjdQzn4Kk4pGNkpBzYwb0QyUrSym3DLV/6EmD0hWwMQh8G4OH2DCycgAHIQHVmj/2NDFRVrarain/EvVc9pfRVNZdwvLAc9OkWs59N7o9N7F3+ctSnW+YmJ/fmixuTqpJS2lFE1iqfTV9PtVbMbMdSCsB4IxBhVxH2eF2zYsXps8LMYj7IJfyzcNhqkqhl+gK34GuoktOxKgAAAABJRU5ErkJggg==";
                case "ring outlined":
                    return "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAAZElEQVR42sWSwQ7AIAhDW///n7vDJqlIZpyHkXCQ8CggRG1Kb2IREABII0dyyndQGZhU7gJ0cIBMAbmDDreXquG5UE8INW+lWpjnNXy0f8AY/plBq/nKrRocXv3v8QEcndzWkV+U2jMUXrcSXwAAAABJRU5ErkJggg==";
                case "rxcrosspoopy":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAwAAAAMCAYAAABWdVznAAAAiklEQVR42qWRuw3CQBBE3yFqgBoogMw9uA/acRV2ZsnugIwCHBMeBZA+AhYJwQkdMMlKM/ubXfgXaqN2alPSVwWuBbYRqyZM3jHVJB/UHAW5tFYKsgV2wB7YPOkX4AQswJhSOhIGBz9jULuH6R44A3N05GXCHHr/k4evr7QucAtwjTWqHjcCOeIbbiJ6g+wcejUcAAAAAElFTkSuQmCC";
                case "x":
                    return "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAAQ0lEQVR42mP4////fwYSAVwPKZox1BKjGacafJoJGoxNAdFeQVZIcuD9hwJc8kwM1ARkOZWswCErOshKAGQlOXITOQBovmebtSU9zgAAAABJRU5ErkJggg==";
                case "zeeq plus 2":
                    return "iVBORw0KGgoAAAANSUhEUgAAAAwAAAAMCAYAAABWdVznAAAASUlEQVR42mNkQAX/GbADRhiDiYFEgFXD////Gf7/x24ZCx5nYHUqyU5ihOnG5QS4QkZGCm1A9zSyqQRDCR9gQY4UYiKOkeYxDQAbpRMQodMqGgAAAABJRU5ErkJggg==";
                // This is the fallback for every name not listed above, including null and the
                // empty string. Callers get null rather than an exception, so they must test the
                // result before they treat it as encoded text.
                default:
                    return null;
            }
        }
    }
}
