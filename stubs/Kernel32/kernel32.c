/* Stand-in for kernel32.dll's GetShortPathName (Windows) on Mono, mapped by the dllmap in
   Com.Garravik.MES.App.dll.config. There are no 8.3 short names here: the path comes back
   unchanged. As on Windows, the length copied is returned, or the size needed when the buffer
   is too small. */
int GetShortPathName(const char *longPath, char *shortPath, int size)
{
    int n = 0;
    while (longPath[n])
        n++;
    if (n + 1 > size)
        return n + 1;
    for (int i = 0; i <= n; i++)
        shortPath[i] = longPath[i];
    return n;
}
