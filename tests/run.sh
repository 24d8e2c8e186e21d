#!/bin/sh
# Starts the built program with a fake fsutil first on PATH and checks its exit code in each case.
cd "$(dirname "$0")/.." || exit 1
prog=bin/Debug/net10.0/4KDiskSectorCheck
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
# The fake fsutil writes down the path it was given and prints the lines the case set.
printf '#!/bin/sh\necho "$3" > "%s/path"\ncat "%s/answer"\n' "$tmp" "$tmp" > "$tmp/fsutil"
chmod +x "$tmp/fsutil"
PATH="$tmp:$PATH"
pass=0
fail=0
check() {
    if [ "$2" = "$3" ]; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1: expected $2, got $3"; fi
}
sizes() {
    printf 'LogicalBytesPerSector : %s\nPhysicalBytesPerSectorForAtomicity : %s\nPhysicalBytesPerSectorForPerformance : %s\n' "$@" > "$tmp/answer"
}

sizes 512 4096 4096
"$prog" 'C:\'
check "sizes up to 4096, fsutil given C:" "0 C:" "$? $(cat "$tmp/path")"

sizes 512 4096 8192
"$prog" /
check "third size 8192" 255 $?

echo 'Error:  Access is denied.' > "$tmp/answer"
"$prog" /
check "answer that does not parse" 254 $?

sizes '512 ' 4096 4096
"$prog" /
check "first size with a trailing space" 254 $?

echo 'LogicalBytesPerSector : 512' > "$tmp/answer"
"$prog" /
check "answer of one line" 254 $?

: > "$tmp/answer"
"$prog" /
check "empty answer" 254 $?

"$prog"
check "no argument" 253 $?

echo "$pass passed, $fail failed"
[ "$fail" -eq 0 ]
